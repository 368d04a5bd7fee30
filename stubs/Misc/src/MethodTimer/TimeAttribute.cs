// Stand-in for MethodTimer's [Time] attribute, written for this project; holds only the members the project calls.
// No weaver runs here, so the attribute only marks the method: nothing is timed.
using System;

namespace MethodTimer
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module, AllowMultiple = false)]
    public class TimeAttribute : Attribute
    {
        public TimeAttribute()
        {
        }

        public TimeAttribute(string format)
        {
            Format = format;
        }

        public string Format { get; }
    }
}
