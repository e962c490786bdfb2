/*
 * Covers the Context singleton, a key-value store grouped into named contexts. It can be filled
 * either through the fluent ContextBuilder or directly with CreateContext and PutData, and each
 * test reaches it through Ctx.GetInstance inside a FrameworkTestEnv.
 */
using BrataRen.Framework.Context;
using Xunit;
using Ctx = BrataRen.Framework.Context.Context;

namespace Tests.Framework
{
    public class ContextTests
    {
        [Fact]
        public void Builder_Stores_Data_Readable_Through_The_Context()
        {
            using (new FrameworkTestEnv())
            {
                // EndContext returns to the builder so the next BeginContext can open another
                // context, and the same key k holds separate values in a and b.
                ContextBuilder.Create().BeginContext("a").PutData("k", 1).EndContext().BeginContext("b").PutData("k", "two").EndContext();
                Ctx context = Ctx.GetInstance();
                Assert.Equal(1, context.GetData("a", "k"));
                Assert.Equal("two", context.GetData("b", "k"));
                Assert.True(context.ContainsData("b", "k"));
            }
        }

        [Fact]
        public void PutData_Needs_A_Context_And_Keeps_Values_Unless_Asked_To_Update()
        {
            using (new FrameworkTestEnv())
            {
                Ctx context = Ctx.GetInstance();
                // Putting data into a context that was never created fails, and it does not create
                // that context.
                Assert.False(context.PutData("none", "k", 1));
                Assert.False(context.HasContext("none"));
                Assert.Null(context.GetData("none", "k"));
                Assert.False(context.ContainsData("none", "k"));

                Assert.True(context.CreateContext("c"));
                Assert.True(context.PutData("c", "k", 1));
                // A second put to an existing key reports success yet keeps the first value; only
                // the update flag overwrites it.
                Assert.True(context.PutData("c", "k", 2));
                Assert.Equal(1, context.GetData("c", "k"));
                context.PutData("c", "k", 3, true);
                Assert.Equal(3, context.GetData("c", "k"));

                context.RemoveData("c", "k");
                Assert.False(context.ContainsData("c", "k"));
                // An empty key is rejected even though the context exists.
                Assert.False(context.PutData("c", "", 1));
            }
        }

        [Fact]
        public void CreateContext_Keeps_Data_Unless_Forced_And_Destroy_Empties_The_Store()
        {
            using (new FrameworkTestEnv())
            {
                Ctx context = Ctx.GetInstance();
                context.CreateContext("c");
                context.PutData("c", "k", 1);
                // Creating an existing context again keeps its data, while passing true empties
                // it.
                context.CreateContext("c");
                Assert.Equal(1, context.GetData("c", "k"));
                context.CreateContext("c", true);
                Assert.False(context.ContainsData("c", "k"));

                context.PutData("c", "k", 1);
                Ctx.Destroy();
                // Destroy discards the instance, and the next GetInstance builds a new,
                // initialized one with no contexts.
                Assert.NotSame(context, Ctx.GetInstance());
                Assert.True(Ctx.GetInstance().IsInitialized());
                Assert.False(Ctx.GetInstance().HasContext("c"));
            }
        }
    }
}
