/*
 * Each LateUpdate sets every material on this object's renderer to one render queue below the draw
 * call of widgetInFrontOfMe, so the renderer is drawn just before that widget. Nothing changes
 * while the widget or its draw call is null.
 */
using UnityEngine;

public class UISortBehavior : MonoBehaviour
{
    public UIWidget widgetInFrontOfMe;

    [System.NonSerialized]
    private Renderer m_renderer;

    void Awake()
    {
        m_renderer = renderer;
    }

    void LateUpdate()
    {
        if (widgetInFrontOfMe != null && widgetInFrontOfMe.drawCall != null)
        {
            int queue = widgetInFrontOfMe.drawCall.renderQueue - 1;
            // Renderer.materials gives per-renderer instances, so queue changes affect only this
            // renderer.
            Material[] materials = m_renderer.materials;
            foreach (var material in materials)
            {
                material.renderQueue = queue;
            }
        }
    }
}
