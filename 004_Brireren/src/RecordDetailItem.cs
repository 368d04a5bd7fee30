/*
 * One row of the record details tree: a name, its type and value, up to five compared values and
 * child rows (nested objects, or the members of a group).
 */
namespace Brireren
{
    using System;
    using System.Collections.Generic;

    public class RecordDetailItem
    {
        public RecordDetailItem()
        {
            Children = new List<RecordDetailItem>();
        }

        public string Name { get; set; }

        public Type Type { get; set; }

        public object Value { get; set; }

        public RecordDetailItemValue ComparedValue1 { get; set; }

        public RecordDetailItemValue ComparedValue2 { get; set; }

        public RecordDetailItemValue ComparedValue3 { get; set; }

        public RecordDetailItemValue ComparedValue4 { get; set; }

        public RecordDetailItemValue ComparedValue5 { get; set; }

        public List<RecordDetailItem> Children { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
