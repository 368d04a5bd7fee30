/*
 * A range between a start and an end value; derived ranges override Clone to keep their type.
 */
namespace Brireren.Data
{
    public class Range<T>
    {
        public Range()
        {
        }

        protected Range(Range<T> other)
        {
            Start = other.Start;
            End = other.End;
        }

        public T Start { get; set; }

        public T End { get; set; }

        public virtual Range<T> Clone()
        {
            return new Range<T>(this);
        }
    }
}
