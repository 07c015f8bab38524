/*
 * Settable data persisted for the machine: the targets JSON plus four doubles named for a position
 * and size.
 */
using Newtonsoft.Json;

namespace Parambulator
{
    public class State
    {
        public string serialized_targets { get; set; }

        public double top { get; set; }
        public double left { get; set; }
        public double height { get; set; }
        public double width { get; set; }
        public State()
        {
            serialized_targets = "";
        }
    }
}
