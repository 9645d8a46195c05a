/*
 * Stores a source span as its start and end line and column.
 */
namespace SylaTra.DbfData.Macro.ShiftReduce
{
    internal class LexLocation : IMerge<LexLocation>
    {

        public int sLin;
        public int sCol;
        public int eLin;
        public int eCol;

        public LexLocation()
        {

        }
        public LexLocation(int sl, int sc, int el, int ec)
        {
            sLin = sl;
            sCol = sc;
            eLin = el;
            eCol = ec;
        }

        public LexLocation Merge(LexLocation last)
        {
            // Keeps this start and takes the end of last, so a span starting at 1:2 merged with
            // 3:4–3:9 gives 1:2 to 3:9.
            return new LexLocation(sLin, sCol, last.eLin, last.eCol);
        }
    }

}
