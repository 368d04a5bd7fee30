/*
 * Computes b minus a for two boxed values of the same numeric, TimeSpan or DateTime type, trying
 * each type in turn with dynamic subtraction. The first type that both values match decides the
 * result. Values of different types, unsupported types, or a subtraction that throws give null.
 */
using System;

namespace Brireren.Services
{
    public class DeltaService : IDeltaService
    {
        public object CalculateDelta(object a, object b)
        {
            object delta = null;

            // Subtraction follows C# rules, so two bytes give an int: a = 3 and b = 10 as bytes
            // return 7 boxed as an int. Two DateTimes give a TimeSpan.
            if (this.TryCalculateDelta<byte>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<int>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<uint>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<short>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<ushort>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<long>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<ulong>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<decimal>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<float>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<double>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<TimeSpan>(a, b, ref delta))
            {
                return delta;
            }

            if (this.TryCalculateDelta<DateTime>(a, b, ref delta))
            {
                return delta;
            }

            return null;
        }

        private bool TryCalculateDelta<T>(object a, object b, ref object delta)
            where T : IComparable
        {
            try
            {
                // Both values must be exactly T after unboxing, so an int and a long are never
                // combined; such a pair falls through every check to null.
                if (a is T && b is T)
                {
                    // Operator is not available for T, so we do the (crazy) workaround
                    delta = (dynamic)b - (dynamic)a;
                    return true;
                }
            }
            catch (Exception)
            {
                // Nothing to catch here, data cannot be calculated
            }

            return false;
        }
    }
}
