namespace SylaTra.DbfData.Macro.ShiftReduce
{
    /// <summary>
    /// Table-driven LR driver. A derived parser fills states, rules and the token numbers in
    /// Initialize and runs the semantic actions in DoAction; Parse pulls tokens from scanner.
    /// </summary>
    internal abstract class ShiftReduceParser<TValue, TSpan> where TSpan : IMerge<TSpan>
    {
        public IScanner<TValue, TSpan> scanner;

        protected TValue yyval;
        protected ParserStack<TValue> value_stack = new ParserStack<TValue>();
        private ParserStack<State> state_stack = new ParserStack<State>();

        protected int errToken;
        protected int eofToken;
        protected State[] states;
        protected Rule[] rules;
        protected string[] nonTerminals;

        // Lookahead token, 0 while none has been read.
        private int next;

        protected abstract void Initialize();
        protected abstract void DoAction(int action);
        protected abstract string TerminalToString(int terminal);

        protected void AddState(int num, State state)
        {
            state.num = num;
            states[num] = state;
        }

        protected static string CharToString(char ch)
        {
            if (char.IsControl(ch))
                return string.Format("'\\u{0:X4}'", (int)ch);
            return "'" + ch + "'";
        }

        /// <summary>
        /// Returns true when the input is accepted (rule 1 reduces) and false when a syntax error
        /// leaves no state that shifts the error token.
        /// </summary>
        public bool Parse()
        {
            // The tables are built once; a pooled parser keeps them between calls.
            if (states == null)
                Initialize();

            next = 0;
            bool recovering = false;
            state_stack = new ParserStack<State>();
            value_stack = new ParserStack<TValue>();
            state_stack.Push(states[0]);
            value_stack.Push(yyval);

            while (true)
            {
                State current = state_stack.Top();
                int action = current.defaultAction;
                // A state with only a default action reduces without reading the lookahead.
                if (current.parser_table != null)
                {
                    if (next == 0)
                        next = scanner.yylex();
                    if (!current.parser_table.TryGetValue(next, out action))
                        action = 0;
                }

                if (action > 0)
                {
                    Shift(action);
                    next = 0;
                    recovering = false;
                }
                else if (action < 0)
                {
                    if (action == -1)
                        return true;
                    Reduce(-action);
                }
                else
                {
                    // A second error before any token was shifted drops the lookahead, so
                    // recovery cannot loop on the same token.
                    if (!recovering)
                        scanner.yyerror("Syntax error, unexpected " + TerminalToString(next));
                    else if (next == eofToken)
                        return false;
                    else
                    {
                        next = 0;
                        continue;
                    }
                    while (!state_stack.IsEmpty() && (state_stack.Top().parser_table == null || !state_stack.Top().parser_table.ContainsKey(errToken)))
                    {
                        state_stack.Pop();
                        value_stack.Pop();
                    }
                    if (state_stack.IsEmpty())
                        return false;
                    // The error token takes the value of the token that failed.
                    Shift(state_stack.Top().parser_table[errToken]);
                    recovering = true;
                }
            }
        }

        private void Shift(int stateNo)
        {
            state_stack.Push(states[stateNo]);
            value_stack.Push(scanner.yylval);
        }

        /// <summary>
        /// yyval starts as the first symbol's value ($$ = $1) before the action runs; then the
        /// right-hand side is popped and the goto of the uncovered state is pushed.
        /// </summary>
        private void Reduce(int ruleNo)
        {
            Rule rule = rules[ruleNo];
            int len = rule.rhs.Length;
            yyval = len > 0 ? value_stack.array[value_stack.top - len] : default(TValue);
            DoAction(ruleNo);
            for (int i = 0; i < len; i++)
            {
                state_stack.Pop();
                value_stack.Pop();
            }
            state_stack.Push(states[state_stack.Top().Goto[rule.lhs]]);
            value_stack.Push(yyval);
        }
    }
}
