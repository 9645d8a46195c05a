/*
 * One grammar production: a left-hand symbol number and the sequence of right-hand symbol numbers.
 */
namespace SylaTra.DbfData.Macro.ShiftReduce {
    internal class Rule {
        public int lhs;
        public int[] rhs;
        public Rule(int lhs, int[] rhs) {
            this.lhs = lhs;
            this.rhs = rhs;
        }
    }
}
