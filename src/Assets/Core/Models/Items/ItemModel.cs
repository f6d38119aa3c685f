/*
 * An owned item: its id and a level that Player's awards raise by one.
 */
namespace Assets.Core.Models.Items
{
    public class ItemModel
    {
        public string Id { get; private set; }
        public int CurrentLevel { get; set; }

        public ItemModel(string id, int level)
        {
            Id = id;
            CurrentLevel = level;
        }
    }
}
