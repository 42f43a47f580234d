/*
 * Stretches this object's sprite once at start so it exactly fills the main camera's perspective
 * view at the sprite's depth.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundScaler : MonoBehaviour {

    void Start() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) {
            float distance = Camera.main.transform.position.z - transform.position.z;
            float height = 2 * distance * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float width = height * Camera.main.aspect;

            // Scale is reset to one first so the renderer bounds give the sprite's unscaled world
            // size; the negative factors below also mirror it on both axes.
            transform.localScale = Vector3.one;

            float unityWidth = spriteRenderer.bounds.size.x;
            float unityHeight = spriteRenderer.bounds.size.y;

            transform.localScale = new Vector3(-width / unityWidth, -height / unityHeight , 1);
        }
    }
}
