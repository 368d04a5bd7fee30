/*
 * Holds the filters and workspaces chosen for export, plus an overwrite flag.
 */
using System.Collections.Generic;

using Brireren.Models;

namespace Brireren
{
    public class WorkspaceSerializationInfo
    {
        /// <summary>
        /// Both lists start empty and are never replaced, so callers add items to them.
        /// </summary>
        public WorkspaceSerializationInfo()
        {
            Filters = new List<FilterInfo>();
            Workspaces = new List<WorkspaceInfo>();
        }

        public List<FilterInfo> Filters { get; private set; }

        public List<WorkspaceInfo> Workspaces { get; private set; }
        public bool OverwriteExistingFiles { get; set; }
    }
}
