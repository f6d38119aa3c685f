/*
 * Plays the countdown shown before a battle begins. Init hides it. Show turns it on and steps
 * through NumberSprites from last to first, one second each, then hides it again.
 */
using UnityEngine;
using System.Collections;
using Assets.Core.Game.Containers;
using Assets.Core.Manager;
using UnityEngine.UI;

namespace Assets.Core.Game.Battle
{
	public class CounterController : ControllerBase
	{
		#region Properties

		public CounterContainer Container;
		
		#endregion

		#region Fields

		private GameManager _manager;

		#endregion

		#region Methods

		public void Init(GameManager manager)
		{
			_manager = manager;
			Container.Root.SetActive(false);
		}

		public void Show()
		{
			StartCoroutine(ShowCoroutine());
		}

		private IEnumerator ShowCoroutine()
		{
			Container.Root.SetActive(true);

			// The last sprite is shown for one second here and then again as the first loop step,
			// so the run lasts Count + 1 seconds. Five sprites give six seconds.
			var count = Container.NumberSprites.Count - 1;
			Container.NemberImage.sprite = Container.NumberSprites[count];
			Container.NemberImage.SetNativeSize();
			yield return new WaitForSeconds(1);
		    for (int i = count; i >= 0; i--)
		    {
		        var pos = Container.NemberTransform.localPosition;
		        // Only the final sprite, index 0, is nudged 8 units to the left. All others are
		        // centred.
		        pos.x = i == 0 ? -8 : 0;
		        Container.NemberTransform.localPosition = pos;
		        Container.NemberImage.sprite = Container.NumberSprites[i];
		        Container.NemberImage.SetNativeSize();
		        yield return new WaitForSeconds(1);
		    }

			Container.Root.SetActive(false);
		}

		public override void Dispose()
		{
		}
		#endregion
	}
}
