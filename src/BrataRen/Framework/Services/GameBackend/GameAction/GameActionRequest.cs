/*
 * Pairs a game action type name with its GameSparks request data, in public mutable fields.
 */
using GameSparks.Core;
using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.Framework.Services.GameBackend.GameAction {
    public class GameActionRequest {
        public string           Type;
        public GSRequestData    Data;

        public GameActionRequest(string type, GSRequestData data) {
            Type    = type;
            Data    = data;
        }
    }
}
