/*
 * A serializable pair of strings carrying an event's level name and type.
 */
using System;

namespace BrataRen.MergeDragons {
    [Serializable]
    public class GGEventCustomData {

        public string level_name;
        public string event_type;
    }
}
