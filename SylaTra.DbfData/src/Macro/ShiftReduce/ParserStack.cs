using System;

namespace SylaTra.DbfData.Macro.ShiftReduce
{
    class ParserStack<T>
    {
        public T[] array = new T[1];

        // actually top + 1
        public int top = 0;

        /// <summary>
        /// Pushes a token on top of the stack.
        /// </summary>
        /// <param name="value">The token to push.</param>
        public void Push(T value)
        {
            if (top >= array.Length)
            {
                // Doubling keeps pushes amortized constant; the initial length of 1 means the
                // array can never have length zero here.
                T[] tmp = new T[array.Length * 2];
                // Only the first top slots are live, so only those are copied.
                Array.Copy(array, tmp, top);
                array = tmp;
            }
            array[top++] = value;
        }

        /// <summary>
        /// Removes the token on top of the stack.
        /// </summary>
        public void Pop()
        {
            // Clearing the slot drops the reference so popped tokens can be collected; popping an
            // empty stack throws.
            array[--top] = default(T);
        }

        /// <summary>
        /// Peeks at the token on top of the stack.
        /// </summary>
        public T Top()
        {
            // Calling this on an empty stack throws, so check IsEmpty first.
            return array[top - 1];
        }

        /// <summary>
        /// Is the stack empty?
        /// </summary>
        /// <returns>True if there are no tokens in the stack, False if there are.</returns>
        public bool IsEmpty()
        {
            return top == 0;
        }
    }
}
