/// <summary>
/// Groups MatchObjectDefinitions into chains in a static registry keyed by English chain name. A
/// definition at chain position 1 creates and registers a new chain. Later positions look up the
/// existing chain, so position 1 must be added first. Each definition is stored in slot
/// ChainPosition-1 of an 18-slot array, and ChainSize counts calls to Add. Definitions without a
/// chain return null.
/// </summary>
public class DiscoveryChain
{
    public static int k_MAX_CHAIN_PLANNED_FOR = 18;
    public static UberDictionary<string, DiscoveryChain> DiscoveryChains = new UberDictionary<string,DiscoveryChain>( "Discovery Chains", "DiscoveryChain.cs" );
    
    public int ChainSize = 0;
    public MatchObjectDefinition[] Chain = new MatchObjectDefinition[k_MAX_CHAIN_PLANNED_FOR]; // hold up to 18 in the chain

    public static DiscoveryChain AddToChain( MatchObjectDefinition def )
    {
        if ( !def.HasChain )
            return null;

        DiscoveryChain discoveryChain;

        if (def.ChainPosition == 1)
        {
            discoveryChain = new DiscoveryChain();
            DiscoveryChain.DiscoveryChains.Add( def.EnglishChainName, discoveryChain );
        }
        else
        {
            discoveryChain = DiscoveryChains[ def.EnglishChainName ];
        }
        
        discoveryChain.Add( def );
        return discoveryChain;
    }

    void Add( MatchObjectDefinition def )
    {
        Chain[def.ChainPosition-1] = def;
        ++ChainSize;
    }

}
