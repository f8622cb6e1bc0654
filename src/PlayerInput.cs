namespace Util
{
    /// <summary>
    /// Action ids of a player's device, as ints for the Rewired Get calls.
    /// </summary>
    public static class PlayerInput
    {
        public const int Horizontal = (int)EInputAction.Horizontal;
        public const int Shoot = (int)EInputAction.Fire;
        public const int Start = (int)EInputAction.Start;
    }
}
