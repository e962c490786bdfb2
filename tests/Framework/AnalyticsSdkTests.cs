/*
 * Tests the analytics SDK from its storage layer up to the GAnalytics entry point: encrypted line
 * files, the JSON-backed dictionary store, session numbering, event construction, and the sync and
 * async event buffers. Every test runs inside a FrameworkTestEnv and writes its files under
 * env.DataPath. ReadBuffer decrypts a buffer file line by line with the buffers' key and iv, so
 * the tests check what actually reached disk rather than in-memory state. Config and Adapter build
 * fresh collaborators on every call, so each buffer or SDK instance starts from whatever the files
 * already hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using BrataRen.Framework.GGAnalytics;
using BrataRen.Framework.GGAnalytics.SDK;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    using Session = BrataRen.Framework.GGAnalytics.SDK.Session;

    public class AnalyticsSdkTests
    {
        // The buffer file's key and iv, as the SDK's buffers use them.
        const string BufferKey = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        static readonly byte[] BufferIV = new byte[16];

        static GAConfig Config(BufferType bufferType = BufferType.SYNC)
        {
            GAConfig config = new GAConfig().SetApplicationId("app").SetUserId("user").SetApplicationVersion("1.2").SetIDFA("idfa").SetBuffertype(bufferType).SetMode(Mode.REMOTE);
            // The payload value comes from a delegate, and the factory test shows it fills in "x"
            // when an event's own payload is empty, while an event payload holding "extra" wins.
            config.AddToPayload("extra", () => "x");
            return config;
        }

        static SceneAdapter Adapter() => new GameObject("adapter").AddComponent<SceneAdapter>().Configurate(Mode.REMOTE);

        static List<Event> ReadBuffer(string path)
        {
            // A buffer that never wrote anything has no file, and treating that as an empty list
            // lets Assert.Empty and the async polling work before the first write.
            if (!File.Exists(path)) return new List<Event>();
            Crypter crypter = new Crypter(BufferKey, BufferIV);
            // Each line holds one event, decrypted on its own and then parsed as JSON, so a line
            // that fails either step throws out of ReadBuffer.
            return File.ReadAllLines(path).Select(line => JsonConvert.DeserializeObject<Event>(crypter.decrypt(line))).ToList();
        }

        static Event NamedEvent(Session session, string name) => EventFactory.CreateEvent(session, EventType.EVENT, new Dictionary<string, string>(), name, 0, Config());

        [Fact]
        public void Encrypted_Files_Hide_Their_Lines_And_Read_Back_With_The_Same_Key()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                string path = Path.Combine(env.DataPath, "enc");
                EncryptedLocalWriter writer = new EncryptedLocalWriter(path, BufferKey, BufferIV);
                writer.WriteLine("first secret");
                writer.WriteLine("second");
                writer.Close();
                Assert.DoesNotContain("secret", File.ReadAllText(path));

                EncryptedLocalReader reader = new EncryptedLocalReader(path, BufferKey, BufferIV);
                Assert.Equal("first secret", reader.ReadLine());
                Assert.Equal("second", reader.ReadLine());
                Assert.Null(reader.ReadLine());
                reader.Close();

                EncryptedLocalReader wrongKey = new EncryptedLocalReader(path, "ANOTHER_32_CHARACTER_SECRET_KEY!", BufferIV);
                // Decrypting with a different 32-character key fails with a CryptographicException
                // on the first read instead of returning garbled text.
                Assert.ThrowsAny<CryptographicException>(() => wrongKey.ReadLine());
                wrongKey.Close();
            }
        }

        [Fact]
        public void Dictionary_File_Writes_On_Request_And_Reads_Back()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                DictionaryFile store = new DictionaryFile("store", string.Empty, string.Empty);
                // The false flag keeps the value in memory only, so a second instance reading the
                // same file does not see "a" yet.
                store.SetLong("a", 42, false);
                Assert.False(new DictionaryFile("store", string.Empty, string.Empty).HasKey("a"));
                // Passing true writes the whole store, which carries the earlier unsaved "a" along
                // with "b", as the reread shows.
                store.SetBool("b", true, true);
                DictionaryFile reread = new DictionaryFile("store", string.Empty, string.Empty);
                Assert.Equal(42, reread.GetLong("a", 0));
                Assert.True(reread.HasKey("b"));
                Assert.Equal(-1, reread.GetLong("missing", -1));

                // A file that is not valid JSON loads as an empty store instead of throwing.
                File.WriteAllText(Path.Combine(env.DataPath, "broken"), "{ not json");
                Assert.False(new DictionaryFile("broken", string.Empty, string.Empty).HasKey("a"));
            }
        }

        [Fact]
        public void Session_Index_Grows_Only_After_Five_Minutes_Away()
        {
            using (new FrameworkTestEnv())
            {
                DictionaryFile store = new DictionaryFile("sessions", string.Empty, string.Empty);
                Session first = new Session(store);
                Assert.Equal(1, first.GetIndex());
                Assert.InRange(first.GetSessionTime(), 0, 2);

                first.EndSession();
                Assert.Equal(1, new Session(store).GetIndex());

                // The end time is backdated around a 300-second threshold: 299 seconds ago still
                // resumes session 1, while 301 seconds ago starts session 2.
                long now = Util.GetTime();
                store.SetLong("lastSessionEndTime", now - 299, false);
                Assert.Equal(1, new Session(store).GetIndex());
                store.SetLong("lastSessionEndTime", now - 301, false);
                Session next = new Session(store);
                Assert.Equal(2, next.GetIndex());
                // A fresh DictionaryFile on the same name reads 2, so the new index was written to
                // disk and not only kept in memory.
                Assert.Equal(2, new DictionaryFile("sessions", string.Empty, string.Empty).GetLong("lastSessionIndex", 0));
            }
        }

        [Fact]
        public void Event_Factory_Fills_Type_Details_Session_And_Payload()
        {
            using (new FrameworkTestEnv())
            {
                Session session = new Session(new DictionaryFile("s", string.Empty, string.Empty));
                // This event-level payload also has "extra", and the check on custom.p shows it
                // takes precedence over the config's "x".
                Dictionary<string, string> payload = new Dictionary<string, string> { { "extra", "mine" } };
                Event custom = EventFactory.CreateEvent(session, EventType.EVENT, payload, "clicked", 0, Config());
                Assert.Equal(new[] { "c", "user", "app" }, new[] { custom.e, custom.u, custom.a });
                Assert.Equal("clicked", custom.d["ev"]);
                Assert.Equal("1.2", custom.d["app_version"]);
                Assert.Equal("1", custom.s["i"]);
                Assert.Equal("mine", custom.p["extra"]);
                Assert.InRange(custom.t, Util.GetTime() - 2, Util.GetTime());

                Event revenue = EventFactory.CreateEvent(session, EventType.SERVER_REVENUE, new Dictionary<string, string>(), null, 499, Config());
                Assert.Equal("s", revenue.e);
                Assert.Equal("499", revenue.d["amount"]);
                Assert.Equal("x", revenue.p["extra"]);
                // An install event takes the IDFA from the config and, given a null payload,
                // leaves p null rather than copying in the config payload.
                Event install = EventFactory.CreateEvent(session, EventType.INSTALL, null, null, 0, Config());
                Assert.Equal("i", install.e);
                Assert.Equal("idfa", install.d["idfa_gaid"]);
                Assert.Null(install.p);
            }
        }

        [Fact]
        public void Sync_Buffer_Keeps_Unsent_Events_In_Order_Across_Restarts()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                string path = Path.Combine(env.DataPath, "buffer");
                Session session = new Session(new DictionaryFile("s", string.Empty, string.Empty));
                BufferSync buffer = new BufferSync("buffer", Config(), Adapter());
                buffer.Send(NamedEvent(session, "one"));
                buffer.Send(NamedEvent(session, "two"));
                // The condition never holds, so StepUntil just advances 3 steps. The file still
                // listing one and two afterwards shows the stepping neither dropped nor reordered
                // them.
                FrameworkTestEnv.StepUntil(() => false, 3);
                Assert.Equal(new[] { "one", "two" }, ReadBuffer(path).Select(e => e.d["ev"]));

                // A new buffer with the same name loads the existing file and appends to it, and
                // three is on disk right after Send returns, with no stepping needed.
                BufferSync restarted = new BufferSync("buffer", Config(), Adapter());
                restarted.Send(NamedEvent(session, "three"));
                Assert.Equal(new[] { "one", "two", "three" }, ReadBuffer(path).Select(e => e.d["ev"]));

                // An undecryptable line makes the next buffer start empty, and Persist then
                // rewrites the file with no events in it.
                File.WriteAllText(path, "garbage\n");
                BufferSync fromGarbage = new BufferSync("buffer", Config(), Adapter());
                fromGarbage.Persist();
                Assert.Empty(ReadBuffer(path));
            }
        }

        [Fact]
        public void Async_Buffer_Persists_Events_In_Order_And_Reloads_Them()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                string path = Path.Combine(env.DataPath, "abuffer");
                Session session = new Session(new DictionaryFile("s", string.Empty, string.Empty));
                BufferAsync buffer = new BufferAsync("abuffer", Config(BufferType.ASYNC), Adapter());
                buffer.Send(NamedEvent(session, "one"));
                buffer.Send(NamedEvent(session, "two"));
                // Polls until both events appear, since the test does not assume the async buffer
                // has written them when Send returns.
                Assert.True(FrameworkTestEnv.StepUntil(() => ReadBufferSafe(path).Count == 2));
                FrameworkTestEnv.StepUntil(() => false, 20);
                // DestroyBuffer runs on a task with a 10-second limit, so a hang fails this
                // assertion instead of blocking the whole test run.
                Assert.True(Task.Run(() => buffer.DestroyBuffer()).Wait(TimeSpan.FromSeconds(10)), "DestroyBuffer did not return");
                Assert.Equal(new[] { "one", "two" }, ReadBuffer(path).Select(e => e.d["ev"]));

                BufferAsync reloaded = new BufferAsync("abuffer", Config(BufferType.ASYNC), Adapter());
                reloaded.Send(NamedEvent(session, "three"));
                Assert.True(FrameworkTestEnv.StepUntil(() => ReadBufferSafe(path).Count == 3));
                FrameworkTestEnv.StepUntil(() => false, 20);
                Assert.True(Task.Run(() => reloaded.DestroyBuffer()).Wait(TimeSpan.FromSeconds(10)), "DestroyBuffer did not return");
                Assert.Equal(new[] { "one", "two", "three" }, ReadBuffer(path).Select(e => e.d["ev"]));
            }
        }

        /// <summary>
        /// While the async buffer may be part-way through a write, an unreadable file counts as
        /// empty instead of failing the poll.
        /// </summary>
        static List<Event> ReadBufferSafe(string path)
        {
            try { return ReadBuffer(path); }
            catch (Exception) { return new List<Event>(); }
        }

        [Fact]
        public void Sdk_Tracks_Install_Once_And_A_Login_Every_Start()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                string path = Path.Combine(env.DataPath, "brasabex_buffer");
                new GAnalytics(Config());
                List<Event> afterFirst = ReadBuffer(path);
                Assert.Equal(new[] { "i", "l" }, afterFirst.Select(e => e.e));

                GAnalytics second = new GAnalytics(Config());
                second.TrackEvent("level_won", new Dictionary<string, string> { { "level", "3" } });
                second.TrackRevenue(299, null);
                List<Event> events = ReadBuffer(path);
                // The second start adds only one more l and no second install, and the tracked
                // event and the revenue follow in call order.
                Assert.Equal(new[] { "i", "l", "l", "c", "r" }, events.Select(e => e.e));
                Assert.Equal("3", events[3].p["level"]);
                Assert.Equal("299", events[4].d["amount"]);
                Assert.Equal("s", second.CreateServerRevenueEvent(100, null).e);
            }
        }
    }
}
