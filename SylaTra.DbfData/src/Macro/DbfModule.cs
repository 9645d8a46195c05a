/*
 * Holds one macro module: its error collection and its list of parsed statements.
 */
using System.Collections.Generic;

namespace SylaTra.DbfData.Macro {
    public class DbfModule {
        public MarcoErrors Errors = new MarcoErrors();
        internal List<DbfCommandStatment> Statments;
    }

}
