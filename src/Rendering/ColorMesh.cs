/*
 * Tints a mesh with four corner colours by baking per-vertex colours into a separate mesh, which
 * it sets as the renderer's additional vertex stream; in edit mode it also writes them into the
 * shared mesh. Flash and blink run as coroutines that rewrite the four public corner colours and
 * call RebuildColors on each step. Both effects share the saved start colours and the flashing and
 * blinking flags, so whichever effect starts first captures the resting colours and the other
 * restores to them. Each effect keeps an id token, and bumping the counter makes an older
 * coroutine quit after its next yield.
 */
using System.Collections;
using UnityEngine;
using Vo;

namespace BeastBreaker.Rendering {
    [RequireComponent(typeof(MeshFilter))]
    [ExecuteAlways]
    public class ColorMesh : VoSerializeMesh {
        /// <summary>
        /// Each new flash or blink increments its counter, and StopBlink increments blinkId, so a
        /// running coroutine sees that its captured id is stale and stops.
        /// </summary>
        private int blinkId, flashId;
        private bool flashing, blinking;
        private Mesh colorStream;
        // NOTE: It'd be nice to know if someone changed colors while we are blinking
        // or flashing, but it's probably worthless to track that 
        private Color startTL, startTR, startBL, startBR;
        
        [Header("Color")]
        public Color tlColor = Color.white;
        public Color trColor = Color.white;
        public Color blColor = Color.white;
        public Color brColor = Color.white;

        public override void Awake() {
            base.Awake();
            meshFilter = GetComponent<MeshFilter>();
        }

        private void OnDisable() {
            // The flash's coroutine stops with the object, so it no longer holds the colours.
            flashing = false;
            StopBlink();
        }

        /// <summary>
        /// Replaces the filter's shared mesh with a copy that holds only vertices, triangles,
        /// normals and UVs, so the colours written in edit mode go into this copy rather than into
        /// the mesh first assigned.
        /// </summary>
        [ContextMenu("Refresh Meshes")]
        public void RefreshMesh() {
            if (meshFilter == null) meshFilter = GetComponent<MeshFilter>();
            Mesh og = meshFilter.sharedMesh;
            
            // Duplicate mesh
            Mesh clone = new Mesh();
            clone.vertices = og.vertices;
            clone.triangles = og.triangles;
            clone.normals = og.normals;
            clone.uv = og.uv;

            // Override
            meshFilter.sharedMesh = clone;
            RebuildColors();

            SaveMesh();
        }

        /// <summary>
        /// In edit mode only, fetch the filter and renderer again, since RebuildColors uses both.
        /// </summary>
        void OnValidate() {
            if (Application.isPlaying) return;
            if (meshFilter == null) meshFilter = GetComponent<MeshFilter>();
            if (meshRenderer == null) meshRenderer = GetComponent<MeshRenderer>();
        }

        public override void  RebuildColors() {
            base.RebuildColors();
            
            Mesh colorMesh = new Mesh();
            // Colors are interpolated from vertex colors, which we don't care about
            // But we still need to remain vertex compatible. So just replace them
            colorMesh.vertices = mesh.vertices;

            // NOTE: Calculations done here instead of the color shader
            // Calculate the extreme bounds of the vertex positions
            Vector2 minVert = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 maxVert = new Vector2(float.MinValue, float.MinValue);
            // Only x and y are scanned, so z never affects the colour.
            foreach (Vector3 v in colorMesh.vertices) {
                minVert.x = Mathf.Min(minVert.x, v.x);
                minVert.y = Mathf.Min(minVert.y, v.y);
                maxVert.x = Mathf.Max(maxVert.x, v.x);
                maxVert.y = Mathf.Max(maxVert.y, v.y);
            }

            // Assign passed color data by interpolating within that min-max range
            int vertexCount = colorMesh.vertices.Length;
            Color[] colors = new Color[vertexCount];
            for (int i = 0; i < vertexCount; i++) {
                // A weight x of 0 picks the right colours and 1 the left; a weight y of 0 picks
                // the bottom pair and 1 the top. So a vertex with weights (0.5, 1) gets an even
                // mix of trColor and tlColor.
                Vector2 lerps = VoHelp.Delerp(minVert, maxVert, colorMesh.vertices[i]);
                Color topColor = Color.Lerp(trColor, tlColor, lerps.x);
                Color bottomColor = Color.Lerp(brColor, blColor, lerps.x);
                colors[i] = Color.Lerp(bottomColor, topColor, lerps.y);
            }
            colorMesh.colors = colors;
            
            // Passing true frees the CPU-side copy, so this mesh's vertices and colours can't be
            // read back afterwards.
            colorMesh.UploadMeshData(true);
            // Only the stream this component made is destroyed, so a copy never frees its
            // source's.
            if (colorStream != null) {
                if (Application.isPlaying) Destroy(colorStream);
                else DestroyImmediate(colorStream);
            }
            colorStream = colorMesh;
            // Unity overrides the matching vertex attributes of the drawn mesh with this stream,
            // which supplies the colours without editing the shared mesh at runtime.
            meshRenderer.additionalVertexStreams = colorMesh;

            if (!Application.isPlaying) {
                meshFilter.sharedMesh.colors = colors;
                SaveMesh();
            }
        }

        public void Flash(Color flashColor, float fadeTime, Color? endColor=null) {
            // A zero fade time does nothing, and StartCoroutine can't run on an inactive object,
            // so inactive objects skip the flash too.
            if (fadeTime == 0) return;
            if (!gameObject.activeInHierarchy) return;
            StartCoroutine(FlashCo(flashColor, fadeTime, endColor));
        }
        
        IEnumerator FlashCo(Color flashColor, float fadeTime, Color? endColor) {
            // An explicit end colour replaces the resting colours for all four corners, so the
            // fade ends on it and a later StopBlink restores to it.
            if (endColor.HasValue) {
                startTL = endColor.Value;
                startTR = endColor.Value;
                startBL = endColor.Value;
                startBR = endColor.Value;
            } else if (!flashing && !blinking) {
                // Reached only when no effect is running; capturing here mid-effect would save a
                // tinted colour as the resting one.
                startTL = tlColor;
                startTR = trColor;
                startBL = blColor;
                startBR = brColor;
            }
            
            flashing = true;
            flashId++;
            int id = flashId;

            tlColor = flashColor;
            trColor = flashColor;
            blColor = flashColor;
            brColor = flashColor;
            RebuildColors();
            
            // Hold the full flash colour for one frame before fading; a newer flash bumps flashId
            // and ends this coroutine here.
            yield return null;
            if (id != flashId) yield break;
            
            float t = 0;
            while (t < fadeTime) {
                t += World.deltaTime;
                // After SmoothOut, p runs from 0 to 1 over fadeTime, so the corners move from the
                // flash colour to the start colours and land exactly on them at the end.
                float p = VoHelp.SmoothOut(Mathf.Clamp01(t/fadeTime));
                tlColor = Color.Lerp(flashColor, startTL, p);
                trColor = Color.Lerp(flashColor, startTR, p);
                blColor = Color.Lerp(flashColor, startBL, p);
                brColor = Color.Lerp(flashColor, startBR, p);
                RebuildColors();
                yield return null;
                if (id != flashId) yield break;
            }

            // Reached only when no newer flash took over; a newer flash clears the flag itself
            // when it finishes.
            flashing = false;
        }

        public void StartBlink(Color blinkColor) {
            StartCoroutine(BlinkCo(blinkColor));
        }
        
        IEnumerator BlinkCo(Color blinkColor) {
            if (!blinking && !flashing) {
                startTL = tlColor;
                startTR = trColor;
                startBL = blColor;
                startBR = brColor;
            }
            
            blinking = true;
            blinkId++;
            int id = blinkId;

            // Toggles every 0.75 s between the resting colours and a point 25 percent of the way
            // to blinkColor, so white blinking toward red shows (1, 0.75, 0.75).
            const float BlinkTime = .75f;
            const float BlinkLerp = .25f;
            bool blinkOn = false;
            
            // Loops until StopBlink or a newer StartBlink bumps blinkId.
            while (true) {
                blinkOn = !blinkOn;
                tlColor = blinkOn ? Color.Lerp(startTL, blinkColor, BlinkLerp) : startTL;
                trColor = blinkOn ? Color.Lerp(startTR, blinkColor, BlinkLerp) : startTR;
                blColor = blinkOn ? Color.Lerp(startBL, blinkColor, BlinkLerp) : startBL;
                brColor = blinkOn ? Color.Lerp(startBR, blinkColor, BlinkLerp) : startBR;
                RebuildColors();
                yield return new WaitForSeconds(blinkOn ? BlinkTime : BlinkTime);
                if (id != blinkId) yield break;
            }
        }

        public void StopBlink() {
            if (!blinking) return;
            blinkId++;
            blinking = false;
            // While a flash is fading, the colours are left to it, since its fade already ends on
            // the start colours.
            if (!flashing) {
                tlColor = startTL;
                trColor = startTR;
                blColor = startBL;
                brColor = startBR;
                RebuildColors();                
            }
        }
    }
}
