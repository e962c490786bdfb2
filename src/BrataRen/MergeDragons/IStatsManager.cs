using System;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Service that keeps named stat values and calls the listeners tracking a stat on each write.
    /// </summary>
    public interface IStatsManager : IService
    {
        void TrackStat(string i_statKey, Action<string, object> i_callback);

        void Update(string i_statKey, object i_value);
    }
}
