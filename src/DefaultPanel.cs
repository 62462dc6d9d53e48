/*
 * Colours a board panel in a checkerboard pattern from its grid point.
 */
using UnityEngine;

public class DefaultPanel : Panel
{
	SpriteRenderer spriteRenderer;

    static Color col1 = new Color32(0,55,138,255);
    static Color col2 = new Color32(0,47,107,255);
	
	
	protected override void Init()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void UpdatePanel(Point pt)
	{
        // Matching parities of x and y give col1, and mixed parities give col2. So (0,0) gives
        // col1 and (1,0) gives col2. UpdatePanel relies on the renderer that Init caches.
        if (pt.y % 2 == 0)
        {
            if (pt.x%2==0)
            spriteRenderer.color = col1;
            else
            spriteRenderer.color = col2;
        }
        else
        {
            if (pt.x%2==0)
            spriteRenderer.color = col2;
            else
            spriteRenderer.color = col1;
        }
  }
}
