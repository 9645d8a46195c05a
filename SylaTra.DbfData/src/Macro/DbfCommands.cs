/*
 * Names every command form the interpreter recognises. A command written in several ways gets a
 * separate member for each form, such as Browse, BrowseFor, BrowseLast and BrowseNoWait, or the
 * Replace and Locate variants, so code that handles one command must check all of its forms.
 */
using SylaTra.DbfData.Macro.ShiftReduce;
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    internal enum DbfCommands
    {
        /// <summary>
        /// Numbering starts at zero here, so an uninitialised DbfCommands reads as AppendBlank, not
        /// as Unknown.
        /// </summary>
        AppendBlank = 0,
        AppendFrom,
        Browse,
        BrowseFor,
        BrowseLast,
        BrowseNoWait,
        Case,
        Clear,
        ClearMacros,
        ClearEvents,
        ClassDefine,
        Catch,
        CatchTo,
        CopyTo,
        CopyStructureExtendedTo,
        CloseDatabase,
        CloseDataAll,
        CloseData,
        CloseProceduresAll,
        CloseExpr, //Both command ClearAll and ClearResources
        CreateTable,
        Do,
        DoCase,
        DoWhile,
        DoForm,
        Delete,
        Dimention,
        Expression,
        Exit,
        EndDo,
        EndWith,
        EndCase,
        EndFor,
        EndScan,
        EndProcedure,
        EndFunction,
        EndTry,
        Erase,
        EndIf,
        End,
        Else,
        ElseIf,
        EqualExpr,
        /// <summary>
        /// If, IfCase, Else, ElseIf and EndIf are separate members, so the code that matches
        /// opening and closing commands has to list each of them.
        /// </summary>
        If,
        IfCase,
        For,
        Function,
        Hidden,
        GoTop,
        GoBottom,
        Keyboard,
        Locate,
        LocateFor,
        Local,
        LocalArray,
        LParameters,
        Next,
        OtherWise,
        OnError,
        OnErrorExpr, //On error expr
        OnErrorDo, //On error Do file.prg
        OnEscapeExpr,
        PrintText,
        PrintText2,
        Public,
        Private,
        Protected,
        Parameters,
        Parameter,
        Question,
        QuestionExpr,
        Return,
        ReturnTo,
        Run,
        Release,
        ReleaseAll,
        Replace,
        ReplaceAll,
        ReplaceFor,
        ReplaceForWhile,
        ReadEvent,
        Skip,
        Seek,
        Scan,
        SelectExpr,
        /// <summary>
        /// Settings come as separate On and Off members rather than as one command with a flag, and
        /// several take a target instead, such as SetPathTo or SetFilterTo.
        /// </summary>
        SetSafatyOff,
        SetSafatyOn,
        SetStatusBarOn,
        SetStatusBarOff,
        SetMultiLicksOn,
        SetMultiLicksOff,
        SetDeletedOn,
        SetDeletedOff,
        SetReprocessToAutomatic,
        SetTalkOn,
        SetTalkOff,
        SetTextMergeOn,
        SetTextMergeOff,
        SetTextMegreTo,
        SetEngineBehavior,
        SetExclusiveOn,
        SetExclusiveOff,
        SetMessageTo,
        SetEscapeOff,
        SetEscapeOn,
        SetSysFormatOn,
        SetSysFormatOff,
        SetKeyCompToWindow,
        SetKeyCompToDos,
        SetLockOn,
        SetLockOff,
        SetBellOn,
        SetBellOff,
        SetPathTo,
        SetProcedureTo,
        SetStepOn,
        SetStepOff,
        SetFilterTo,
        SetCoverageTo,
        SetCenturyOn,
        SetCenturyOff,
        SetPrinterOn,
        SetPrinterOff,
        SetLibraryTo,
        Try,
        Throw,
        VarDeclaration,
        Wait,
        WaitClear,
        With,
        Zap,
        Use,
        UseAsClose,
        /// <summary>
        /// Unknown is last, so it holds the largest value, and any member added before it moves its
        /// value up.
        /// </summary>
        Unknown
    }
}
