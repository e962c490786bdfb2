/*
 * Measures frames per second as a formatted string and keeps its object across scene loads. Update
 * adds timeScale / deltaTime each frame, and since deltaTime is scaled by timeScale, each sample
 * is roughly one over the real frame time. Every frequency seconds the coroutine averages the
 * samples and resets the totals.
 */
using System.Collections;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class FPSCounterMB : MonoBehaviour
    {
        private float accum = 0;
        private int frames = 0;
        private bool initialized = false;
        public string FramePerSecond { get { return this.sFPS; } }

        public int nbDecimal = 1;
        public float frequency = 0.5f;

        private string sFPS = string.Empty;

        public void Awake()
        {
            DontDestroyOnLoad(this.transform.gameObject);
        }

        public void Start()
        {
            this.StartCoroutine(FPS());
        }

        public void Update()
        {
            this.accum += Time.timeScale / Time.deltaTime;
            ++this.frames;
        }

        public IEnumerator FPS()
        {
            float fps;
            while (true)
            {
                // For example, 30 frames at timeScale 1 and deltaTime 0.02 sum to 1500, which
                // gives 50, shown as "50.0". The first pass runs before any Update while frames is
                // 0, so 0/0 yields NaN.
                fps = this.accum / this.frames;
                this.sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

                this.accum = 0f;
                this.frames = 0;

                yield return new WaitForSeconds(frequency);
            }
        }
    }
}
