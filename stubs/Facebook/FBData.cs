// Data of the Facebook sign-in stand-in (Facebook.Unity): the one local player who signs in, the friends who
// play the game and the friends who may be invited. Each entry: id, first name, last name.
namespace Facebook.Unity
{
    internal static class FBData
    {
        internal static readonly string[] Player = { "10000000000000001", "Local", "Player" };

        internal static readonly string[][] Friends =
        {
            new[] { "10000000000000002", "Ann", "Baker" },
            new[] { "10000000000000003", "Ben", "Carter" },
            new[] { "10000000000000004", "Cara", "Diaz" },
        };

        internal static readonly string[][] InvitableFriends =
        {
            new[] { "invitable_token_5", "Dan", "Evans" },
            new[] { "invitable_token_6", "Eve", "Fischer" },
            new[] { "invitable_token_7", "Finn", "Garcia" },
        };
    }
}
