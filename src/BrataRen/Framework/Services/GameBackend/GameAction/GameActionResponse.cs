/*
 * Wraps the GameSparks data returned for a game action.
 */
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.GameAction {
    public class GameActionResponse {
        public GSData Data;

        public GameActionResponse(GSData data) {
            Data = data;
        }
    }
}
