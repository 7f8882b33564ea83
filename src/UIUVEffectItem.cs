/*
 * Plays a sprite-sheet animation on a child RawImage. SetConfig builds the child and shows frame
 * 0, Update advances the frame from elapsed time and wraps or removes the child after the last
 * one, and showFrame maps a frame number to a texture cell. A null mImage stops Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter
{
    /// <summary>
    /// A sprite-sheet effect over a UI element (quality glow of item frames): a child RawImage that steps
    /// through columns x rows frames of the texture.
    /// </summary>
    public class UIUVEffectItem : MonoBehaviour
    {
        private GameObject mEffect;
        private RawImage mImage;
        private int mColumns;
        private int mRows;
        private int mFrameCount;
        private float mFrameTime;
        private bool mLoop;
        private float mElapsed;

        public void SetConfig(Texture2D texture, int columns, int rows, Vector3 scale, int frameCount, int fps, bool loop = true, bool onTop = true)
        {
            // Any earlier effect is removed first, so calling SetConfig again replaces the child
            // instead of stacking another.
            DestoryEffect();
            mColumns = columns;
            mRows = rows;
            mFrameCount = frameCount;
            mFrameTime = 1f / fps;
            mLoop = loop;
            mElapsed = 0f;
            mEffect = new GameObject("UVEffect");
            mEffect.transform.SetParent(transform, false);
            mEffect.transform.localScale = scale;
            if (onTop)
                mEffect.transform.SetAsLastSibling();
            else
                mEffect.transform.SetAsFirstSibling();
            mImage = mEffect.AddComponent<RawImage>();
            mImage.texture = texture;
            mImage.raycastTarget = false;
            showFrame(0);
        }

        public void DestoryEffect()
        {
            if (mEffect != null)
                Destroy(mEffect);
            mEffect = null;
            mImage = null;
        }

        private void Update()
        {
            if (mImage == null)
                return;
            mElapsed += Time.deltaTime;
            // The frame comes from total elapsed time: at fps 10 (mFrameTime 0.1) and 2.35s
            // elapsed it is 23, and with 20 looping frames 23 % 20 gives frame 3.
            int frame = (int)(mElapsed / mFrameTime);
            if (frame >= mFrameCount)
            {
                if (!mLoop)
                {
                    DestoryEffect();
                    return;
                }
                frame %= mFrameCount;
            }
            showFrame(frame);
        }

        private void showFrame(int frame)
        {
            float w = 1f / mColumns;
            float h = 1f / mRows;
            // Frames run left to right, top row first; with 4 columns and 2 rows, frame 5 is
            // column 1, row 1, so the rect starts at x 0.25 and y 1 - 2 * 0.5 = 0.
            mImage.uvRect = new Rect((frame % mColumns) * w, 1f - (frame / mColumns + 1) * h, w, h);
        }
    }
}
