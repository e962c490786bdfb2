/*
 * Declares two serializable data records that pair an object id with a float weight. SpinnerItem
 * also carries a level and a slot.
 */
using System;
using BrataRen.MergeDragons.BrataRen.Game;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    [Serializable]
    public class SpinnerItem
    {
        public string object_id;
        public float weight;
        public int   level;
        public int   slot;
    }

    [Serializable]
    public class GeneratorItem
    {
        public string object_id;
        public float weight;
    }
}
