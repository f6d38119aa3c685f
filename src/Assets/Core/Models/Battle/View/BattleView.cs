namespace Assets.Core.Models.Battle.View
{
    /// <summary>
    /// The arena a battle is fought in.
    /// </summary>
    public class BattleView
    {
        public string Id { get; private set; }

        public BattleView(string id)
        {
            Id = id;
        }
    }
}
