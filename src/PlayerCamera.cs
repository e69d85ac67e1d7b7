/*
 * Sets the orthographic camera size from the screen's height-to-width ratio, so screens taller
 * than the 1242×2208 base show more of the board vertically.
 */
using UnityEngine;
using Core.Utils;
using PlinkoCore;

public class PlayerCamera : PlinkoBaseBehaviour
{

    private const float BASE_CANVAS_SIZE_X = 1242;
    private const float BASE_CANVAS_SIZE_Y = 2208;
    private const float BASE_ORTHOGRAPHIC_SIZE = 10;

    private const float RATIO_DIFF_TO_ORTH_SIZE_FACTOR = 4.644f;

    public Camera m_camera;

    protected override void Awake()
    {

        base.Awake();
        m_camera = GetComponent<Camera>();
        AdjustCameraOrthographicSizeForDeviceResolution();
    }

    private void AdjustCameraOrthographicSizeForDeviceResolution()
    {
        float screenRatio = (float) Screen.height / (float) Screen.width;
        float baseRatio = BASE_CANVAS_SIZE_Y / BASE_CANVAS_SIZE_X;

        float orthographicSize = BASE_ORTHOGRAPHIC_SIZE;


        // Example: 1080×2340 gives 2.1667 against a base of 1.7778, a difference of 0.3889, times
        // 4.644 ≈ 1.81, so the size becomes about 11.81. Wider screens keep 10.
        if (screenRatio > baseRatio) // base ratio height is always greater than width
        {
            float diffToBaseRatio = screenRatio - baseRatio;
            float adjustedCameraSize = diffToBaseRatio * RATIO_DIFF_TO_ORTH_SIZE_FACTOR;

            orthographicSize += adjustedCameraSize;
        }

        m_camera.orthographicSize = orthographicSize;
    }
}
