/*
 * UI mesh effect that offsets each vertex of a Graphic vertically along a sine wave, with the
 * offset weighted by the vertex's height within the mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Sine Wave Deformer")]
public class SineWaveDeformer : BaseMeshEffect {
    public float Amplitude = 2f;
    private float angle = 0f;
    public float StepAngel = 2f;

    public override void ModifyMesh(VertexHelper helper) {
        if (!IsActive() || helper.currentVertCount == 0)
            return;

        List<UIVertex> verts = new List<UIVertex>();
        helper.GetUIVertexStream(verts);

        // The first vertex seeds both bounds, so checking with else-if still finds the true lowest
        // and highest y.
        float bottomY = verts[0].position.y;
        float topY = verts[0].position.y;

        for (var i = 1; i < verts.Count; i++) {
            float y = verts[i].position.y;
            if (y > topY) {
                topY = y;
            } else if (y < bottomY) {
                bottomY = y;
            }
        }

        var height = topY - bottomY;
        UIVertex vert = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++) {
           
            helper.PopulateUIVertex(ref vert, i);
            // makeChange is 1 at the bottom edge, 0 at mid-height and -1 at the top, so bottom and
            // top vertices move in opposite directions.
            var makeChange = 1f - 2f * ((vert.position.y - bottomY) / height);
            // StepAngel is added after angle has been converted to radians.
            vert.position = new Vector3(vert.position.x, vert.position.y + Amplitude * makeChange * Mathf.Sin(angle * Mathf.Deg2Rad + StepAngel), vert.position.z);
            // angle is a field that is never reset, so the wave's phase carries over and shifts
            // each time the mesh is rebuilt.
            angle += 360f / helper.currentVertCount;
            helper.SetUIVertex(vert, i);
        }

    }
}
