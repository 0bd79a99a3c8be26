/*
 * Integer span of Count values starting at Start, with an inclusive End.
 */
namespace MonoGame.FourEngine
{
    using System.Collections.Generic;
    using System.Linq;

    public struct Range
    {
        public readonly int Start;
        public readonly int Count;

        /// <summary>
        /// Range(3, 4) covers 3 to 6, so End is 6 and Avg is (3 + 6) / 2 = 4; with Count 0, End is
        /// Start - 1 and Contains is false everywhere.
        /// </summary>
        public int End => this.Start + this.Count - 1;

        public int Avg => (this.Start + this.End) / 2;

        public Range(int start, int count)
        {
            this.Start = start;
            this.Count = count;
        }

        public bool Contains(int value) => value >= this.Start && value <= this.End;

        public IEnumerable<int> Enumerable => System.Linq.Enumerable.Range(this.Start, this.Count);
    }
}
