/*
 * Enums for the parts of a SELECT statement: how many rows or which columns to take, where results
 * go, distinct handling in FROM or INTO, and the join kind. Each starts at zero in declaration
 * order.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum SelectCountType
    {
        Fields = 0,
        All,
        Distinct,
        TopExpr,
        TopExprPercent
    }

    internal enum enSelectInto
    {
        Into = 0,
        IntoCursor,
        IntoCursorReadWrite,
        IntoTable,
        IntoReadWrite,
        To,
        ToReadWrite
    }

    internal enum enSelectFrom
    {
        From = 0,
        DistinctFrom,
        DistinctInto
    }

    internal enum enSelectJoin
    {
        Undefined = 0,
        Join,
        LeftJoin,
        InnerJoin,
        LeftOuterJoin
    }
}
