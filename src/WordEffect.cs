/*
 * A pooled word banner that floats upward and fades. ShowWord picks a sprite by indexing WORDS
 * with the enum value, plays a matching sound and runs a tween sequence whose completion returns
 * the object to the pool. Reset restores the start position and full transparency so that a reused
 * instance starts hidden.
 */
using UnityEngine;
using PriveLio;
using DG.Tweening;

public class WordEffect : BMRecycler {

	public tk2dSprite image;
	private static readonly string[] WORDS = new string[] {
		"good",
		"great",
		"fantastic",
		"perfect",
		"awesome",
		"crazy",
		"shuffling",
		"bonustime",
	};

	#region BMRecycle implementations

	public override void Reset() {
		base.Reset();
		transform.localPosition = Vector3.zero;
		image.color = new Color(1, 1, 1, 0);
	}
	#endregion

	public void ShowWord(WORD_TYPE wordType) {
		var startPosition = Vector3.zero;
		transform.localPosition = startPosition;
		image.color = new Color(1, 1, 1, 0);
		var finColor = new Color(1, 1, 1, 0);

		// The WORD_TYPE value is used directly as the array index, so the enum order must match
		// WORDS.
		image.spriteName = WORDS[(int)wordType];

		if(wordType == WORD_TYPE.SHUFFLE) {
			BMSoundHelper.Play("change_block");
		}
		else if (wordType == WORD_TYPE.BONUS) {
			BMSoundHelper.Play("bonus_time");
		}
		else {
			// Other words build the sound name from the sprite name, for example "compose_great".
			BMSoundHelper.Play("compose_" + WORDS[(int)wordType]);
		}

		var seq = DG.Tweening.DOTween.Sequence();
		// Timeline: the word rises 2 units over 1.1s, fades in over 0-0.3s and fades out over
		// 0.8-1.1s, so it is transparent as the rise ends.
		seq.Append(transform.DOLocalMoveY(startPosition.y + 2, 1.1f).SetEase( DG.Tweening.Ease.OutQuad));
		seq.Insert(0,DG.Tweening.DOTween.To(() => image.color, x => image.color = x, Color.white, .3f));
		seq.Insert(0.8f,DG.Tweening.DOTween.To(() => image.color, x => image.color = x, finColor, .3f));

		seq.OnComplete(()=>{
			BMPool.Abandon(this.gameObject);
		});
	}
}
