// Stand-in for Orc.Squirrel's update event arguments, written for this project; holds only the members the project calls.
using System;

namespace Orc.Squirrel
{
    public class SquirrelEventArgs : EventArgs
    {
        public SquirrelEventArgs(SquirrelResult squirrelResult)
        {
            SquirrelResult = squirrelResult;
        }

        public SquirrelResult SquirrelResult { get; }
    }

    public class SquirrelProgressEventArgs : EventArgs
    {
        public SquirrelProgressEventArgs(int percentage)
        {
            Percentage = percentage;
        }

        public int Percentage { get; }
    }
}
