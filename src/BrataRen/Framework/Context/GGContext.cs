/*
 * Fluent builder for named contexts on the Context singleton. BeginContext creates the named
 * context and returns a data builder bound to that name. PutData and RemoveData forward to the
 * singleton under that name and return the same builder for chaining. EndContext returns the
 * starting ContextBuilder so another context can be begun in the same chain.
 */
namespace BrataRen.Framework.Context
{
	public class ContextBuilder
    {
        public ContextBuilder(){}

        public static ContextBuilder Create()
        {
            return new ContextBuilder();
        }

        public ContextDataBuilder BeginContext( string contextName)
		{
			var context = Context.GetInstance();
			context.CreateContext(contextName);
			return new ContextDataBuilder(this, contextName, context);
		}
    }

    public class ContextDataBuilder
    {
    	/// <summary>
    	/// Kept only so EndContext can hand control back to the builder that began this context.
    	/// </summary>
    	ContextBuilder contextBuilder;
        string contextName;
        Context context;

    	public ContextDataBuilder(ContextBuilder contextBuilder, string contextName, Context context)
    	{
    		this.contextBuilder = contextBuilder;
    		this.contextName = contextName;
    		this.context = context;
    	}

    	public ContextDataBuilder PutData( string dataKey , object data, bool updateIfExists = false )
    	{
    		context.PutData( contextName, dataKey, data, updateIfExists );
    		return this;
    	}

    	public ContextDataBuilder RemoveData( string dataKey  )
    	{
    		context.RemoveData( contextName, dataKey);
    		return this;
    	}

    	public ContextBuilder EndContext()
    	{
    		return contextBuilder;
    	}
	}
}
