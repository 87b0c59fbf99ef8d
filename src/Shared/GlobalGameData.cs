namespace BeastBreaker.Shared
{
    /// <summary>
    /// The game's data that lives across scenes.
    /// </summary>
    public class GlobalGameData
    {
        public static GlobalGameData I { get; } = new GlobalGameData();

        public AvatarData avatarData = new AvatarData();

        /// <summary>
        /// Starts over with fresh avatar data.
        /// </summary>
        public void NewGame()
        {
            this.avatarData = new AvatarData();
        }
    }
}
