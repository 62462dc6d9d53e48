/*
 * A pooled friend card holding one FBUser, a name label, a photo and a toggleable mark. Reset
 * clears the user and the mark before the card is reused.
 */
using UnityEngine;

public class FBFriendCard : BMRecycler
{
	public GameObject mark;
	public TextMesh nameLabel;
	public SpriteRenderer photoFrame;

	private FBUser user;
	private bool didMark;

	public FBUser User {
		get { return user; }
	}

	public bool DidMark {
		get { return didMark; }
		// The setter keeps the mark object's visibility equal to the flag.
		set {
			didMark = value;
			mark.SetActive(didMark);
		}
	}

	public override void Reset ()
	{
		base.Reset();

		user = null;
		DidMark = false;
	}
	
	private void OnClickSelf()
	{
		BMSoundHelper.Play("button_click");

		DidMark = !DidMark;
	}

	public void SetData(FBUser _user)
	{
		user = _user;

		UpdateUserInfo();
	}

	public void UpdatePhoto(Texture2D picture)
	{
		if(picture != null) {
			Rect r = new Rect(0, 0, picture.width, picture.height);
			Vector2 pivot = new Vector2(0, 0);

			// Uses the whole texture with a bottom-left pivot at 40 pixels per unit. A null
			// picture keeps the current sprite.
			photoFrame.sprite = Sprite.Create(picture, r, pivot, 40);
		}
	}

	private void UpdateUserInfo()
	{
		nameLabel.text = user.Name;
	}
}
