/*
 * Reports one character's equipment changes to analytics. The constructor subscribes to the
 * character's OnChangeItem; each non-empty item id is looked up in the Player's Items and sent
 * with the character id and the item's level as an int. Dispose unsubscribes.
 */
using Assets.Core.Models.Characters;

namespace Assets.Core.Manager
{
    public class ItemObserver
    {
        private readonly GameManager _manager;
        private readonly CharacterModel _character;

        public ItemObserver(GameManager manager, CharacterModel character)
        {
            _manager = manager;
            _character = character;
            _character.OnChangeItem += OnChangeItem;
        }

        private void OnChangeItem(string slot, string item)
        {
            // A cleared slot arrives as an empty item id and sends nothing.
            if(string.IsNullOrEmpty(item))
            {
                return;
            }
            var itemModel = _manager.Player.Items[item];
            _manager.AnalyticsManager.SendChangeEquipment(_character.Id, item, System.Convert.ToInt32(itemModel.CurrentLevel));
        }

        public void Dispose()
        {
            _character.OnChangeItem -= OnChangeItem;
        }
    }
}
