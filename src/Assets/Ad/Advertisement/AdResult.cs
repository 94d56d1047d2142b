/*
 * An immutable record of one ad attempt: its ad type, its outcome state and any data string from
 * the player.
 */
namespace External
{
    public class AdResult
    {
        public readonly AdState State;
        public readonly string Data;
        public readonly AdType Type;

        public AdResult(AdType type, AdState state, string data)
        {
            State = state;
            Data = data;
            Type = type;
        }
    }
}
