/*
 * Parses one xBase-style expression statement into a tree of DbfExpr and DbfTerm nodes, using
 * table-driven shift-reduce parsing. Compile sets up an XBaseScanner over the given text and word
 * list and runs Parse. If Parse throws, Compile records the message as an error on the module and
 * leaves an empty DbfStatment. Initialize loads the state and rule tables, and DoAction builds a
 * node each time a rule is reduced, leaving the finished statement in the Statment field. Parsers
 * are reused through a static pool: take one with GetDbfParser, call Compile, read Statment, then
 * give it back with ReturnDbfParser, which clears its per-compile fields.
 */
using System;
using System.Collections.Generic;
using SylaTra.DbfData.Macro.ShiftReduce;

namespace SylaTra.DbfData.Macro
{
    /// <summary>
    /// The generic arguments give the base parser its value type and location type; value_stack,
    /// yyval, scanner, states and rules used below are not declared here and come from that base
    /// class.
    /// </summary>
    internal class DbfParser : ShiftReduceParser<LexValue, LexLocation>
    {
        public  DbfParser() {}

        /// <summary>
        /// Result of the last Compile: set by the rule 2 action when a statement is reduced, or
        /// replaced by an empty DbfStatment when parsing throws.
        /// </summary>
        internal DbfCommandStatment Statment;
        /// <summary>
        /// Stored by Compile and cleared by ReturnDbfParser.
        /// </summary>
        internal DbfPreProcessor pp;
        /// <summary>
        /// Module whose Errors collection receives compile errors; it is also handed to the
        /// scanner.
        /// </summary>
        internal DbfModule Module;

        /// <summary>
        /// Idle parsers shared by all threads; every access locks the list itself, and parsers are
        /// taken from and added at its end, so the most recently returned one is reused first.
        /// </summary>
        private static List<DbfParser> DbfParserPool = new List<DbfParser>();

        /// <summary>
        /// Hands out a pooled parser, or a new one when the pool is empty; the caller keeps it to
        /// itself until it calls ReturnDbfParser.
        /// </summary>
        public static DbfParser GetDbfParser()
        {
			DbfParser parser = null;
			lock(DbfParserPool)
			{
				// An empty pool means every parser built so far is out, so a new one is created
				// instead of waiting.
				if(DbfParserPool.Count == 0)
				{
					parser = new DbfParser();
				}
				else
				{
					// Taking the last element keeps RemoveAt cheap, since no elements have to
					// shift.
					parser = DbfParserPool[DbfParserPool.Count-1];
					DbfParserPool.RemoveAt(DbfParserPool.Count-1);
				}
			}
			return parser;
        }

        /// <summary>
        /// Clears the statement, preprocessor and module references before pooling, so the next
        /// user of this parser never sees the previous compile's result.
        /// </summary>
        public static void ReturnDbfParser(DbfParser parser)
        {
			parser.Statment = null;
			parser.pp = null;
			parser.Module = null;
			lock(DbfParserPool)
			{
				DbfParserPool.Add(parser);
			}
        }

        /// <summary>
        /// Appends expr2 to the end of the chain that starts at expr1 by walking next links, and
        /// returns expr1 as the list head. For a list a,b plus c the walk stops at b and sets
        /// b.next to c, giving a,b,c. expr1 must not be null, and expr2 keeps its own next chain
        /// attached. The rule 32 action uses this to grow argument lists, so each added argument
        /// walks the whole chain.
        /// </summary>
        internal DbfExpr MakeParamList(DbfExpr expr1,DbfExpr expr2)
        {
          DbfExpr tmp=expr1;
          while(tmp.next!=null)tmp=tmp.next;
          tmp.next=expr2;
          return expr1;

        }

        /// <summary>
        /// Same append-to-tail pattern as MakeParamList, over the Next links of
        /// DbfFunctionParameter; returns expr1, which must not be null.
        /// </summary>
        internal DbfFunctionParameter MakeFuncParam(DbfFunctionParameter expr1,DbfFunctionParameter expr2)
        {
			DbfFunctionParameter tmp=expr1;
			while(tmp.Next!=null)tmp=tmp.Next;
			tmp.Next=expr2;
			return expr1;

        }

		/// <summary>
		/// Compiles one statement. text and words are passed by reference to the scanner's
		/// SetSource. The return value is Parse's result, and it stays false when an exception is
		/// caught. After an error, Statment holds an empty DbfStatment carrying the words, and the
		/// message is in module.Errors.
		/// </summary>
		internal bool Compile(DbfPreProcessor prepro, DbfModule module, ref string text,ref List<DbfWord> words)
		{
			pp = prepro;
			Module = module;
			// A fresh scanner is made for each compile and bound to this module; only the parser
			// itself is pooled.
			XBaseScanner sc = new XBaseScanner(module);
			// Parse below reads its tokens from this.scanner, so it has to be set first.
			this.scanner = sc;
			sc.SetSource(ref text,ref words);
			bool result = false;

			try
			{
				result = this.Parse();
				// The word list is attached only when a statement was built; rule 2 is the only
				// action that assigns Statment.
				if(this.Statment!=null)this.Statment.Words = words;
			}
			catch(Exception e)
			{
				// Any exception lands here, including the DbfException thrown by rule 4's action,
				// so callers still find a statement object after a failed parse.
				this.Statment = new DbfStatment();
				this.Statment.Words = words;
				// Errors are recorded against a word, so when the scanner did not mark one the
				// first word is blamed; with an empty word list the error has no word.
				if(sc.errorWord==null && words.Count>0)sc.errorWord = words[0];
				// e.Message becomes the error text; for rule 4 it is the "Synax error :" prefix
				// followed by the offending token's text.
				module.Errors.Add(e.Message,sc.errorWord);
			}
			return result;
		}

		/// <summary>
		/// Loads the parse automaton. In each State, the first array holds token/action pairs: a
		/// positive action shifts to that state and a negative one reduces by that rule. The second
		/// array holds goto pairs from a nonterminal id, which is negative, to a state. A lone
		/// State(-n) reduces by rule n whatever comes next. Trace for a lone expression: state 0
		/// goes to 4 on expr, and 4 reduces rule 3 on token 2. On statment, state 0 goes to 3,
		/// which reduces rule 2. On main it goes to 1, which shifts token 2 to state 2, and state 2
		/// reduces rule 1.
		/// </summary>
		protected override void Initialize()
		{
			this.errToken = (int)Tokens.error;
			this.eofToken = (int)Tokens.EOF;
			// There are 77 states, numbered 0 to 76, so every AddState index below must stay
			// inside this array.
			states = new State[77];
			// State 0 is the start. It takes any token that can begin an expression, plus token 1,
			// whose state 76 reduces rule 4 and so throws in DoAction.
			AddState(0,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74,1,76},new int[]{-9,1,-8,3,-5,4,-1,56,-2,57,-3,58,-4,67}));
			AddState(1,new State(new int[]{2,2}));
			AddState(2,new State(-1));
			AddState(3,new State(-2));
			// After a full top-level expression, operators shift to their right-operand states,
			// and token 2 reduces rule 3 to turn the expression into a statement.
			AddState(4,new State(new int[]{36,5,37,7,29,9,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,39,2,-3}));
			AddState(5,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,6,-1,56,-2,57,-3,58,-4,67}));
			AddState(6,new State(new int[]{36,-6,37,-6,29,-6,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,-6,2,-6,16,-6,21,-6}));
			AddState(7,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,8,-1,56,-2,57,-3,58,-4,67}));
			AddState(8,new State(new int[]{36,-7,37,-7,29,-7,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,-7,2,-7,16,-7,21,-7}));
			AddState(9,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,10,-1,56,-2,57,-3,58,-4,67}));
			AddState(10,new State(new int[]{36,-8,37,-8,29,-8,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,-8,2,-8,16,-8,21,-8}));
			AddState(11,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,12,-1,56,-2,57,-3,58,-4,67}));
			// Operator precedence is encoded in these shift/reduce choices. After both operands of
			// rule 9 (PLUS), only tokens 26 and 27 (rules 10 and 11, MUL and DIV) are shifted, and
			// everything else reduces. So in a PLUS b MUL c the MUL node is built first, and a
			// PLUS b PLUS c groups to the left.
			AddState(12,new State(new int[]{36,-9,37,-9,29,-9,24,-9,26,13,27,15,25,-9,43,-9,49,-9,58,-9,46,-9,47,-9,41,-9,44,-9,45,-9,50,-9,59,-9,57,-9,2,-9,16,-9,21,-9}));
			AddState(13,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,14,-1,56,-2,57,-3,58,-4,67}));
			// After the right operand of rule 10 nothing is shifted and the rule reduces at once;
			// state 16 does the same for rule 11, so these two bind tightest among the binary
			// operators.
			AddState(14,new State(-10));
			AddState(15,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,16,-1,56,-2,57,-3,58,-4,67}));
			AddState(16,new State(-11));
			AddState(17,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,18,-1,56,-2,57,-3,58,-4,67}));
			AddState(18,new State(new int[]{36,-12,37,-12,29,-12,24,-12,26,13,27,15,25,-12,43,-12,49,-12,58,-12,46,-12,47,-12,41,-12,44,-12,45,-12,50,-12,59,-12,57,-12,2,-12,16,-12,21,-12}));
			AddState(19,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,20,-1,56,-2,57,-3,58,-4,67}));
			// Rule 13 shifts the arithmetic operators and token 59 but reduces before the other
			// comparison and logical operators, which puts comparisons below arithmetic.
			AddState(20,new State(new int[]{36,-13,37,-13,29,-13,24,11,26,13,27,15,25,17,43,-13,49,-13,58,-13,46,-13,47,-13,41,-13,44,-13,45,-13,50,-13,59,37,57,-13,2,-13,16,-13,21,-13}));
			AddState(21,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,22,-1,56,-2,57,-3,58,-4,67}));
			AddState(22,new State(new int[]{36,-14,37,-14,29,-14,24,11,26,13,27,15,25,17,43,-14,49,-14,58,-14,46,-14,47,-14,41,-14,44,-14,45,-14,50,-14,59,37,57,-14,2,-14,16,-14,21,-14}));
			AddState(23,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,24,-1,56,-2,57,-3,58,-4,67}));
			AddState(24,new State(new int[]{36,-15,37,-15,29,-15,24,11,26,13,27,15,25,17,43,-15,49,-15,58,-15,46,-15,47,-15,41,-15,44,-15,45,-15,50,-15,59,37,57,-15,2,-15,16,-15,21,-15}));
			AddState(25,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,26,-1,56,-2,57,-3,58,-4,67}));
			AddState(26,new State(new int[]{36,-16,37,-16,29,-16,24,11,26,13,27,15,25,17,43,-16,49,-16,58,-16,46,-16,47,-16,41,-16,44,-16,45,-16,50,-16,59,37,57,-16,2,-16,16,-16,21,-16}));
			AddState(27,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,28,-1,56,-2,57,-3,58,-4,67}));
			AddState(28,new State(new int[]{36,-17,37,-17,29,-17,24,11,26,13,27,15,25,17,43,-17,49,-17,58,-17,46,-17,47,-17,41,-17,44,-17,45,-17,50,-17,59,37,57,-17,2,-17,16,-17,21,-17}));
			AddState(29,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,30,-1,56,-2,57,-3,58,-4,67}));
			AddState(30,new State(new int[]{36,-18,37,-18,29,-18,24,11,26,13,27,15,25,17,43,-18,49,-18,58,-18,46,-18,47,-18,41,-18,44,-18,45,-18,50,-18,59,37,57,-18,2,-18,16,-18,21,-18}));
			AddState(31,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,32,-1,56,-2,57,-3,58,-4,67}));
			AddState(32,new State(new int[]{36,-19,37,-19,29,-19,24,11,26,13,27,15,25,17,43,-19,49,-19,58,-19,46,-19,47,-19,41,-19,44,-19,45,-19,50,-19,59,37,57,-19,2,-19,16,-19,21,-19}));
			AddState(33,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,34,-1,56,-2,57,-3,58,-4,67}));
			AddState(34,new State(new int[]{36,-20,37,-20,29,-20,24,11,26,13,27,15,25,17,43,-20,49,-20,58,-20,46,-20,47,-20,41,-20,44,-20,45,-20,50,-20,59,37,57,-20,2,-20,16,-20,21,-20}));
			AddState(35,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,36,-1,56,-2,57,-3,58,-4,67}));
			AddState(36,new State(new int[]{36,-21,37,-21,29,-21,24,11,26,13,27,15,25,17,43,-21,49,-21,58,-21,46,-21,47,-21,41,-21,44,-21,45,-21,50,-21,59,37,57,-21,2,-21,16,-21,21,-21}));
			AddState(37,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,38,-1,56,-2,57,-3,58,-4,67}));
			AddState(38,new State(new int[]{36,-22,37,-22,29,-22,24,-22,26,13,27,15,25,-22,43,-22,49,-22,58,-22,46,-22,47,-22,41,-22,44,-22,45,-22,50,-22,59,-22,57,-22,2,-22,16,-22,21,-22}));
			AddState(39,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,40,-1,56,-2,57,-3,58,-4,67}));
			// Rule 29 shifts every binary operator, itself included, and reduces only on tokens 2,
			// 16 and 21. Its right side therefore takes the rest of the expression, and chains of
			// it group to the right.
			AddState(40,new State(new int[]{36,5,37,7,29,9,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,39,2,-29,16,-29,21,-29}));
			AddState(41,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,42,-1,56,-2,57,-3,58,-4,67}));
			// Inside a bracketed group only token 16 closes it, moving to state 43, which reduces
			// rule 5.
			AddState(42,new State(new int[]{16,43,36,5,37,7,29,9,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,39}));
			AddState(43,new State(-5));
			AddState(44,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,45,-1,56,-2,57,-3,58,-4,67}));
			AddState(45,new State(-23));
			AddState(46,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,47,-1,56,-2,57,-3,58,-4,67}));
			AddState(47,new State(new int[]{36,-24,37,-24,29,-24,24,-24,26,13,27,15,25,-24,43,-24,49,-24,58,-24,46,-24,47,-24,41,-24,44,-24,45,-24,50,-24,59,-24,57,-24,2,-24,16,-24,21,-24}));
			AddState(48,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,49,-1,56,-2,57,-3,58,-4,67}));
			AddState(49,new State(new int[]{36,-25,37,-25,29,-25,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,-25,2,-25,16,-25,21,-25}));
			AddState(50,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,51,-1,56,-2,57,-3,58,-4,67}));
			AddState(51,new State(-26));
			AddState(52,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,53,-1,56,-2,57,-3,58,-4,67}));
			AddState(53,new State(-27));
			AddState(54,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-5,55,-1,56,-2,57,-3,58,-4,67}));
			AddState(55,new State(new int[]{36,-28,37,-28,29,-28,24,11,26,13,27,15,25,17,43,-28,49,-28,58,-28,46,-28,47,-28,41,-28,44,-28,45,-28,50,-28,59,37,57,-28,2,-28,16,-28,21,-28}));
			AddState(56,new State(-30));
			AddState(57,new State(-34));
			AddState(58,new State(-42));
			// After token 13 the parser looks one token ahead: token 15 starts a call in state 60,
			// and anything else reduces rule 44 to a plain identifier term.
			AddState(59,new State(new int[]{15,60,36,-44,37,-44,29,-44,24,-44,26,-44,27,-44,25,-44,43,-44,49,-44,58,-44,46,-44,47,-44,41,-44,44,-44,45,-44,50,-44,59,-44,57,-44,2,-44,16,-44,21,-44}));
			// Token 16 right away gives the empty call of rule 45; otherwise the arguments are
			// parsed as params.
			AddState(60,new State(new int[]{16,61,15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-7,62,-6,75,-5,66,-1,56,-2,57,-3,58,-4,67}));
			AddState(61,new State(-45));
			// Token 16 ends the call through rule 46; token 21 moves to state 64 for another
			// argument, which rule 32 appends.
			AddState(62,new State(new int[]{16,63,21,64}));
			AddState(63,new State(-46));
			AddState(64,new State(new int[]{15,41,25,44,24,46,48,48,4,50,32,52,41,54,13,59,35,68,34,69,33,70,42,71,38,72,39,73,5,74},new int[]{-6,65,-5,66,-1,56,-2,57,-3,58,-4,67}));
			AddState(65,new State(-32));
			AddState(66,new State(new int[]{36,5,37,7,29,9,24,11,26,13,27,15,25,17,43,19,49,21,58,23,46,25,47,27,41,29,44,31,45,33,50,35,59,37,57,39,16,-33,21,-33}));
			AddState(67,new State(-43));
			AddState(68,new State(-35));
			AddState(69,new State(-36));
			AddState(70,new State(-37));
			AddState(71,new State(-38));
			AddState(72,new State(-39));
			AddState(73,new State(-40));
			AddState(74,new State(-41));
			AddState(75,new State(-31));
			AddState(76,new State(-4));
			// Rule ids run from 1 to 46, and index 0 stays null. Each Rule gives its left
			// nonterminal and its right-hand sequence, and DoAction reads those right-hand values
			// from the top of value_stack.
			rules = new Rule[47];
			// Rule 1 is the accept rule: main followed by token 2.
			rules[1] = new Rule(-10,new int[]{-9,2});
			rules[2] = new Rule(-9,new int[]{-8});
			rules[3] = new Rule(-8,new int[]{-5});
			rules[4] = new Rule(-8,new int[]{1});
			rules[5] = new Rule(-5,new int[]{15,-5,16});
			rules[6] = new Rule(-5,new int[]{-5,36,-5});
			rules[7] = new Rule(-5,new int[]{-5,37,-5});
			rules[8] = new Rule(-5,new int[]{-5,29,-5});
			rules[9] = new Rule(-5,new int[]{-5,24,-5});
			rules[10] = new Rule(-5,new int[]{-5,26,-5});
			rules[11] = new Rule(-5,new int[]{-5,27,-5});
			rules[12] = new Rule(-5,new int[]{-5,25,-5});
			rules[13] = new Rule(-5,new int[]{-5,43,-5});
			rules[14] = new Rule(-5,new int[]{-5,49,-5});
			rules[15] = new Rule(-5,new int[]{-5,58,-5});
			rules[16] = new Rule(-5,new int[]{-5,46,-5});
			rules[17] = new Rule(-5,new int[]{-5,47,-5});
			rules[18] = new Rule(-5,new int[]{-5,41,-5});
			rules[19] = new Rule(-5,new int[]{-5,44,-5});
			rules[20] = new Rule(-5,new int[]{-5,45,-5});
			rules[21] = new Rule(-5,new int[]{-5,50,-5});
			rules[22] = new Rule(-5,new int[]{-5,59,-5});
			rules[23] = new Rule(-5,new int[]{25,-5});
			rules[24] = new Rule(-5,new int[]{24,-5});
			rules[25] = new Rule(-5,new int[]{48,-5});
			rules[26] = new Rule(-5,new int[]{4,-5});
			rules[27] = new Rule(-5,new int[]{32,-5});
			rules[28] = new Rule(-5,new int[]{41,-5});
			rules[29] = new Rule(-5,new int[]{-5,57,-5});
			rules[30] = new Rule(-5,new int[]{-1});
			rules[31] = new Rule(-7,new int[]{-6});
			rules[32] = new Rule(-7,new int[]{-7,21,-6});
			rules[33] = new Rule(-6,new int[]{-5});
			rules[34] = new Rule(-1,new int[]{-2});
			rules[35] = new Rule(-1,new int[]{35});
			rules[36] = new Rule(-1,new int[]{34});
			rules[37] = new Rule(-1,new int[]{33});
			rules[38] = new Rule(-1,new int[]{42});
			rules[39] = new Rule(-1,new int[]{38});
			rules[40] = new Rule(-1,new int[]{39});
			rules[41] = new Rule(-1,new int[]{5});
			rules[42] = new Rule(-2,new int[]{-3});
			rules[43] = new Rule(-2,new int[]{-4});
			rules[44] = new Rule(-3,new int[]{13});
			rules[45] = new Rule(-4,new int[]{13,15,16});
			rules[46] = new Rule(-4,new int[]{13,15,-7,16});
 // Names are indexed by the negated nonterminal id, so -5 is "expr" and -10 is "$accept"; slot 0
 // is empty because ids start at -1.
 nonTerminals = new string[]{"","term","ident","term_ident","function_call","expr","param","params","statment","main","$accept"};		}

		/// <summary>
		/// Runs the semantic action for a reduced rule, and each case number is the rule number.
		/// The rule's right-hand values sit at the top of value_stack, the last one at top-1. In a
		/// three-symbol rule, top-3 is the left operand, top-2 the operator token and top-1 the
		/// right operand. The result goes into yyval.
		/// </summary>
		protected override void DoAction(int action)
		{
			switch(action)
			{
				case 2:
				{
					// The only assignment of Statment during parsing. The value comes from rule
					// 3's node, because rule 4 never completes.
					Statment = value_stack.array[value_stack.top-1].stmt;
				}
				break;
				case 3:
				{
					yyval.stmt = new DbfStatment(value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 4:
				{
					// Rule 4 matches a statement that is just token 1. It always throws, so no
					// break follows, and Compile turns the exception into a module error.
					throw new DbfException("Synax error :"+value_stack.array[value_stack.top-1].vstr);
				}
				case 5:
				{
					// The bracketing tokens are dropped and the inner expression is passed up
					// unchanged, so grouping adds no node to the tree.
					yyval.expr=value_stack.array[value_stack.top-2].expr;
				}
				break;
				case 6:
				{
					// Binary node: operator kind, operator word, then left and right operands;
					// cases 6 to 22 and case 29 share this shape.
					yyval.expr=new DbfExpr(Tokens.AND,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 7:
				{
					yyval.expr=new DbfExpr(Tokens.OR,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 8:
				{
					yyval.expr=new DbfExpr(Tokens.POUND,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 9:
				{
					yyval.expr=new DbfExpr(Tokens.PLUS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 10:
				{
					yyval.expr=new DbfExpr(Tokens.MUL,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 11:
				{
					yyval.expr=new DbfExpr(Tokens.DIV,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 12:
				{
					yyval.expr=new DbfExpr(Tokens.MINUS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 13:
				{
					yyval.expr=new DbfExpr(Tokens.EQUAL,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 14:
				{
					yyval.expr=new DbfExpr(Tokens.NOTEQUAL,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 15:
				{
					yyval.expr=new DbfExpr(Tokens.SOFTEQUAL,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 16:
				{
					yyval.expr=new DbfExpr(Tokens.LESS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 17:
				{
					yyval.expr=new DbfExpr(Tokens.GREATE,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 18:
				{
					yyval.expr=new DbfExpr(Tokens.BACKSLASH,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 19:
				{
					yyval.expr=new DbfExpr(Tokens.LE,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 20:
				{
					yyval.expr=new DbfExpr(Tokens.GE,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 21:
				{
					yyval.expr=new DbfExpr(Tokens.LIKE,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 22:
				{
					yyval.expr=new DbfExpr(Tokens.BACKS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 23:
				{
					// Prefix node: operator kind, operator word and its single operand, with the
					// operator at top-2 and the operand at top-1; cases 23 to 28 share this shape.
					yyval.expr=new DbfExpr(Tokens.UMINUS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 24:
				{
					yyval.expr=new DbfExpr(Tokens.UPLUS,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 25:
				{
					yyval.expr=new DbfExpr(Tokens.NOT,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 26:
				{
					yyval.expr=new DbfExpr(Tokens.AMPERSANT,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 27:
				{
					yyval.expr=new DbfExpr(Tokens.SOBAKA,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 28:
				{
					yyval.expr=new DbfExpr(Tokens.BACKSLASH,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 29:
				{
					yyval.expr=new DbfExpr(Tokens.ASSIGN,value_stack.array[value_stack.top-2].word,value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 30:
				{
					// Wraps a leaf term so it can sit wherever an expression is expected.
					yyval.expr=new DbfExpr(value_stack.array[value_stack.top-1].term);
				}
				break;
				case 31:
				{
					// A single argument starts the list as it is.
					yyval.expr=value_stack.array[value_stack.top-1].expr;
				}
				break;
				case 32:
				{
					// The params at top-3 and the new param at top-1 are chained through next, so
					// an argument list is the first argument followed by its next chain.
					yyval.expr=MakeParamList(value_stack.array[value_stack.top-3].expr,value_stack.array[value_stack.top-1].expr);
				}
				break;
				case 33:
				{
					yyval.expr=value_stack.array[value_stack.top-1].expr;
				}
				break;
				case 34:
				{
					yyval.term=value_stack.array[value_stack.top-1].term;
				}
				break;
				case 35:
				{
					// Literal terms keep both the token text and its word.
					yyval.term=new DbfTerm(Tokens.LITERAL,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 36:
				{
					yyval.term=new DbfTerm(Tokens.DOUBLE,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 37:
				{
					yyval.term=new DbfTerm(Tokens.INTEGER,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 38:
				{
					yyval.term=new DbfTerm(Tokens.HEX,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 39:
				{
					// TRUE and FALSE carry only the word; their value is implied by the token
					// kind.
					yyval.term=new DbfTerm(Tokens.TRUE,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 40:
				{
					yyval.term=new DbfTerm(Tokens.FALSE,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 41:
				{
					yyval.term=new DbfTerm(Tokens.STRING_OR_ARRAY,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 42:
				{
					yyval.term=value_stack.array[value_stack.top-1].term;
				}
				break;
				case 43:
				{
					// A function-call term is stored in the term slot, so from here on it is
					// handled like any other leaf.
					yyval.term=value_stack.array[value_stack.top-1].termfunc;
				}
				break;
				case 44:
				{
					yyval.term=new DbfTerm(Tokens.IDENT,value_stack.array[value_stack.top-1].vstr,value_stack.array[value_stack.top-1].word);
				}
				break;
				case 45:
				{
					// Rule 45 is an identifier followed by two bracketing tokens, so the name is
					// three entries down, and the call gets no Params.
					yyval.termfunc=new DbfTermFunction(Tokens.IDENT,value_stack.array[value_stack.top-3].vstr,value_stack.array[value_stack.top-3].word);
				}
				break;
				case 46:
				{
					// Rule 46 adds params between the brackets, which puts the name four entries
					// down and the argument chain two down.
					yyval.termfunc=new DbfTermFunction(Tokens.IDENT,value_stack.array[value_stack.top-4].vstr,value_stack.array[value_stack.top-4].word);
					yyval.termfunc.Params = value_stack.array[value_stack.top-2].expr;
				}
				break;
			}
		}

		#region Terminals
		/// <summary>
		/// Enum.ToString returns a member name when the value is defined and the number's digits
		/// otherwise, so this comparison detects values with no member. Those are shown as the
		/// character with that code: a value with no member, say 40, would print as "(".
		/// </summary>
		protected override string TerminalToString(int terminal)
		{
			if(((Tokens)terminal).ToString()!=terminal.ToString())
				return ((Tokens)terminal).ToString();
			else
				return CharToString((char)terminal);
		}
		#endregion
    }
}
