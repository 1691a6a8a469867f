/*
 * Shows a smoothed frame time and frame rate in a UI Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    [SerializeField] private Text line;
 

    // Attach this code with any Text UI

    float deltaTime = 0.0f;

    void Update()
    {

        // Each frame the value moves 10% toward the unscaled delta, so time scale has no effect.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        line.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}
