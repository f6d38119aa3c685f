/*
 * Holds a dataset's Name and a list of Info strings.
 */
using System.Collections.Generic;

namespace fastJSON
{
    public sealed class DatasetSchema
    {
        public string Name;
        public List<string> Info;
    }
}
