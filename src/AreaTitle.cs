/*
 * Lays out a stage title row from an icon and a text label, keeps the row centred, and adds an
 * optional "coming soon" element below it. Awake caches the two renderers and places the
 * coming-soon element before any other member runs. Setting Title then measures both renderers to
 * size the mask and place the parts. UpdateTitle feeds a theme name and area index into this path.
 */
using UnityEngine;

using JMFExt;

/// <summary>
/// Progress stage title
/// </summary>
public class AreaTitle : BMRecycler
{
	public tk2dUIMask mask;
	public tk2dTextMesh title;
    public tk2dSlicedSprite icon;
	public GameObject comingSoon;
	
	float comingSoonHeight;
	Renderer iconRenderer;
	Renderer titleRenderer;
	
	public string Title
	{
		get
		{
			return title.text;
		}
		private set
		{
			title.text = value;
			title.Commit();
			
			// Recalculate render bounds & position for other gameObject
			float iconWidth = iconRenderer.bounds.size.x;
			float titleWidth = titleRenderer.bounds.size.x;
			float labelWidth = iconWidth + titleWidth + 0.2f;
			float left = labelWidth * -0.5f;
			
			mask.size = new Vector2(labelWidth + 1.5f, 1);
			mask.Build();
			
			// reposition
			Vector3 position = icon.transform.localPosition;
			position.x = left;
			icon.transform.localPosition = position;
			
			position = title.transform.localPosition;
			position.x = left + iconRenderer.bounds.size.x + 0.2f;
			title.transform.localPosition = position;
		}
	}
	
	public bool EnableComingSoon
	{
		get
		{
			return comingSoon.activeSelf;
		}
		set
		{
			comingSoon.SetActive( value );
		}
	}
	
	public float Height
	{
		get
		{
			// The 0.5 matches the gap Awake leaves between the icon and the coming-soon element.
			return iconRenderer.bounds.size.y + ( EnableComingSoon ? comingSoonHeight + 0.5f : 0.0f );
		}
	}
	
	void Awake()
	{
		iconRenderer = icon.GetComponent<Renderer>();
		titleRenderer = title.GetComponent<Renderer>();
		
		// Move
		Vector3 position = comingSoon.transform.localPosition;
		// Drops the element one icon height plus a 0.5 gap below the row's origin.
		position.y = -iconRenderer.bounds.size.y - 0.5f;
		comingSoon.transform.localPosition = position;
		
		comingSoonHeight = comingSoon.GetComponent<Renderer>().bounds.size.y;
	}
	
	public void UpdateTitle( Data.Theme theme, int areaIndex )
	{
		// The sprite is chosen before Title is set, because the Title setter measures the icon.
		// "Ice Land" with areaIndex 2 gives the sprite "icon_iceland" and the title "Ice Land 3".
		icon.spriteName = string.Format("icon_{0}", theme.name.Replace(" ", string.Empty).ToLower() );
		Title = theme.name + " " + ( areaIndex + 1 );
	}
}
