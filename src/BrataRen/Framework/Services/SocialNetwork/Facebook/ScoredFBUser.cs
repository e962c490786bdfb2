/*
 * A Facebook user record extended with a score value.
 */
namespace BrataRen.Framework.Services.SocialNetwork.Facebook {
    public class ScoredFBUser : FBUser {
        public long Score;
    }
}
