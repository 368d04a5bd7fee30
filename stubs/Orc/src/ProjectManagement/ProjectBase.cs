// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.IO;

namespace Orc.ProjectManagement
{
    public abstract class ProjectBase : IProject
    {
        protected ProjectBase(string location)
            : this(location, null)
        {
        }

        protected ProjectBase(string location, string title)
        {
            Location = location;
            Title = string.IsNullOrWhiteSpace(title) ? Path.GetFileName((location ?? string.Empty).TrimEnd('\\', '/')) : title;
        }

        public string Location { get; }

        public virtual string Title { get; }

        public bool IsDirty { get; protected set; }

        public void MarkAsDirty() => IsDirty = true;

        public void ClearIsDirty() => IsDirty = false;

        public override string ToString() => Location;
    }
}
