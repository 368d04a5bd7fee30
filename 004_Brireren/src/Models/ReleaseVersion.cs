/*
 * Plain data for one version: name, optional release date, released flag.
 */
using System;

namespace Brireren.Models
{
    public class ReleaseVersion
    {
        public string Name { get; set; }
        public DateTimeOffset? ReleaseDate { get; set; }
        public bool IsReleased { get; set; }
    }
}
