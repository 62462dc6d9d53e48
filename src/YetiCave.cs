/*
 * A panel that shows a cave sprite chosen by its info index. Index 0 also replaces any existing
 * Yeti with a fresh pooled one, placed relative to the board position held by JMFUtils.GM.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class YetiCave : Panel {
    SpriteRenderer spriteRenderer;

    public Sprite[] sprites;

    protected override void Init() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void UpdatePanel(object _info) {
        if(_info == null) return;

        var info = _info as CavePanel.Info;
        // The index selects the sprite, so it must be within the sprites array.
        spriteRenderer.sprite = sprites[info.Index];

        if (info.Index == 0) {
            if (Yeti.Current != null) {
                Yeti.Current.Recycle();
            }

            var go = BMPool.GetItem("Yeti", JMFUtils.GM.transform);
            var pos =  JMFUtils.GM[PT.PT].position;
            // With a Size of 1, the Yeti is moved 0.5 right, 0.2 down and 10 units lower in z.
            pos.x += JMFUtils.GM.Size * 0.5f;
            pos.y -= JMFUtils.GM.Size * 0.2f;
            pos.z -= 10;
            go.transform.position = pos;
        }
    }
}
