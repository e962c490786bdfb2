using System;
using System.IO;
using System.Reflection;
using BrataRen.Framework.GGAnalytics.SDK;
using UnityEngine;

namespace Tests.Framework
{
    /// <summary>
    /// A fresh engine and an empty persistent-data folder (PlayerPrefs, SDK files) for one test;
    /// the framework's context store is emptied too, and the analytics SDK's static store moves to
    /// the new folder.
    /// </summary>
    public sealed class FrameworkTestEnv : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "fwtest-" + Guid.NewGuid().ToString("N"));

        public FrameworkTestEnv()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(DataPath);
            EngineLoop.PersistentDataPath = DataPath;
            BrataRen.Framework.Context.Context.Destroy();
            typeof(GAnalytics).GetField("m_storage", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new DictionaryFile("brasabex_store", string.Empty, string.Empty));
        }

        /// <summary>
        /// Steps frames until the condition holds, giving background threads time to run.
        /// </summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 300)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                EngineLoop.Step(0.02f);
                System.Threading.Thread.Sleep(5);
            }
            return condition();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            BrataRen.Framework.Context.Context.Destroy();
            try { Directory.Delete(DataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
