using System.Collections.Generic;

namespace SylaTra.DbfData.Macro.ShiftReduce
{
    /// <summary>
    /// One parser state: the action for each lookahead token and the goto state for each
    /// nonterminal, or a single default action taken without reading a token.
    /// </summary>
    internal class State
    {
        public int num;
        public int defaultAction = 0;
        public Dictionary<int, int> parser_table;
        public Dictionary<int, int> Goto;

        /// <summary>
        /// actions holds token, action pairs; gotos holds nonterminal, state pairs.
        /// </summary>
        public State(int[] actions, int[] gotos)
            : this(actions)
        {
            Goto = ToTable(gotos);
        }

        public State(int[] actions)
        {
            parser_table = ToTable(actions);
        }

        public State(int defaultAction)
        {
            this.defaultAction = defaultAction;
        }

        private static Dictionary<int, int> ToTable(int[] pairs)
        {
            Dictionary<int, int> table = new Dictionary<int, int>();
            for (int i = 0; i < pairs.Length; i += 2)
                table[pairs[i]] = pairs[i + 1];
            return table;
        }
    }
}
