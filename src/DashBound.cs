/*
 * Builds a border mesh around a set of grid blocks or a rectangle, assigns it to the MeshFilter,
 * and can scroll its texture. Inspector sizes are percentages multiplied by 0.01, and for blocks
 * also by blockScale. Each rebuild destroys the previous mesh before creating the new one.
 */
using UnityEngine;
using System.Collections;
using PriveLio;

public class DashBound : MonoBehaviour {
    Mesh mesh;
    public float border;
    public float blockScale = 1f;
    public float round = 7f;
    public float lineWidth = 15f;
    public float lineUVScale = 3;

    public void SetBlockPositions(Point[] blks)
    {
        float border = this.blockScale * this.border * 0.01f;
        float round = this.blockScale * this.round * 0.01f;
        float lineWidth = this.blockScale * this.lineWidth * 0.01f;
        float lineScale = this.lineUVScale;

        if (this.mesh != null)
        {
            DestroyImmediate(this.mesh, true);
            this.mesh = null;
        }
        this.mesh = BMTool.CreateBoundMeshFromBlocks(blks, this.blockScale, border, round, lineWidth, lineScale);

        this.GetComponent<MeshFilter>().sharedMesh = this.mesh;
    }

    public void SetRect(Rect rc)
    {
        // The corner radius here scales with the rectangle's width instead of blockScale: a width
        // of 2 with round 7 gives 0.14.
        float round = rc.width * this.round * 0.01f;
        float lineWidth = this.blockScale * this.lineWidth * 0.01f;
        float lineUVScale = this.lineUVScale;

        if (this.mesh != null)
        {
            DestroyImmediate(this.mesh, true);
            this.mesh = null;
        }
        this.mesh = BMTool.CreateBoundMeshFromRect(rc, lineWidth, round, lineUVScale);

        this.GetComponent<MeshFilter>().sharedMesh = this.mesh;
    }

    public void AnimateTex()
    {
        this.StartCoroutine(coTexOffset());
    }

    private IEnumerator coTexOffset()
    {
        while (true)
        {
            // The offset runs from 0 toward -1 once per second, so the texture scrolls
            // continuously until the coroutine is stopped. It writes the shared material, so every
            // renderer using that material scrolls too.
            this.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(-Time.time % 1f, 0.0f));
            yield return null;
        }
    }
}
