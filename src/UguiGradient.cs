/*
 * Colors a UI graphic's vertices with a vertical gradient, from bottomColor at the lowest vertex
 * to topColor at the highest. ModifyMesh pulls the mesh out as a flat triangle list, recolors it
 * in ModifyVertices, and rebuilds the mesh from that list, replacing each vertex's own color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 文本颜色渐变效果
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class UguiGradient : BaseMeshEffect
{
    /// <summary>
    /// 渐变开始颜色
    /// </summary>
    [SerializeField]
    private Color32 topColor = Color.white;

    /// <summary>
    /// 渐变结束颜色
    /// </summary>
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        List<UIVertex> vertexs = new List<UIVertex>();
        vh.GetUIVertexStream(vertexs);
        ModifyVertices(vertexs);
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexs);
    }

    public void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!IsActive())
        {
            return;
        }

        int count = vertexList.Count;
        if (count > 0)
        {
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;

            for (int i = 1; i < count; i++)
            {
                float y = vertexList[i].position.y;
                // An else-if is enough: vertex 0 seeds both bounds, so no value can rise above the
                // top and fall below the bottom at once.
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            float uiElementHeight = topY - bottomY;
            for (int i = 0; i < count; i++)
            {
                UIVertex uiVertex = vertexList[i];
                // Example: with the bottom at -10 and the top at 30, a vertex at y 10 gets t 0.5,
                // halfway between the two colors.
                uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
                vertexList[i] = uiVertex;
            }
        }
    }
}
