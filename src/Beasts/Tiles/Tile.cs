/*
 * Renders and animates one tile through its inner and optional outer MeshGenerator. It handles
 * sorting order, material overrides, and shader properties written through one shared
 * MaterialPropertyBlock. Flash starts the FlashCo coroutine and returns an RSG promise, which the
 * coroutine, a newer Flash or OnDisable resolves. FlashPoison is instead an awaitable DOTween
 * fade. Awake caches the Collider2D that the collision toggles and GetEntityOverlaps rely on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using RSG;
using UnityAsync;
using UnityEngine;
using Vo;
using Promise = RSG.Promise;

namespace BeastBreaker.Beasts.Tiles
{
    [SelectionBase]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(TileShape))]
    public class Tile : VoBehaviour
    {
        private static readonly int AddColor = Shader.PropertyToID("AddColor");
        private static readonly int Alpha = Shader.PropertyToID("Alpha");
        private static readonly int Acid = Shader.PropertyToID("Acid");
        private static readonly int Poison = Shader.PropertyToID("Poison");
        
        public System.Action onHide;
        public System.Action onShow;
        [RequireReference]
        public MeshGenerator innerTile;
        public MeshGenerator outerTile;

        [SerializeField]
        private int _orderInLayer;
        
        private MaterialPropertyBlock _matBlock;
        private Material baseMaterial;
		private Promise flashPromise;
        private int animId;

        public bool hasOuterTile => outerTile != null;
        /// <summary>
        /// The outer mesh takes the given order and the inner mesh the one above it, so the inner
        /// mesh draws on top. For example, setting 5 gives outer 5 and inner 6, and the getter
        /// reads 6 - 1 = 5 back.
        /// </summary>
        public int orderInLayer
        {
            get
            {
                return innerTile.renderOrder.orderInLayer - 1;
            }

            set
            {
                _orderInLayer = value;
                innerTile.renderOrder.orderInLayer = value + 1;
                
                if (hasOuterTile)
                {
                    outerTile.renderOrder.orderInLayer = value;
                }
            }
        }
        
        public Collider2D collider { get; private set; }
        
        /// <summary>
        /// The block is created on first use and then reused, so every property set on it
        /// accumulates and ApplyMaterialBlock pushes all of them at once.
        /// </summary>
        public MaterialPropertyBlock matBlock
        {
            get
            {
                if (_matBlock == null)
                    _matBlock = new MaterialPropertyBlock();

                return _matBlock;
            }
        }

        #region Lifetime
        
        private void Awake()
        {
            collider = GetComponent<Collider2D>();

            if (collider == null)
                Debug.LogError("Tile does not have collider!");
        }
        
        /// <summary>
        /// Only in the editor, re-applies the serialized order to the renderers whenever an
        /// inspector value changes. It is skipped until innerTile is assigned because the setter
        /// dereferences it.
        /// </summary>
        private void OnValidate()
        {
            if (Application.isPlaying)
                return;

            if (innerTile == null)
                return;
            
            orderInLayer = _orderInLayer;
        }

		/// <summary>
		/// Deactivating the GameObject stops FlashCo, so a pending flash promise is resolved here
		/// to let callers chained on it continue.
		/// </summary>
		private void OnDisable()
		{
			if (flashPromise != null
			    && flashPromise.IsPending())
				flashPromise.Resolve();
		}

		#endregion

		public void OverrideMaterial(Material material)
        {
            // Only the first override records the original shared material, so after several
            // overrides ResetMaterial still restores the material the tile started with.
            if (baseMaterial == null)
                baseMaterial = innerTile.meshRenderer.sharedMaterial;

            innerTile.meshRenderer.material = material;
        }

        public void ResetMaterial()
        {
            if (baseMaterial == null)
                return;
            
            innerTile.meshRenderer.material = baseMaterial;
        }
        
        public void ApplyMaterialBlock()
        {
            var renderer = innerTile.meshRenderer;
            if (renderer == null)
                renderer = innerTile.GetComponent<MeshRenderer>();
            renderer.SetPropertyBlock(matBlock);
        }

        public void SetAcidVisible(bool isVisible)
        {
            matBlock.SetFloat(Acid, isVisible ? 1f : 0f);
            ApplyMaterialBlock();
        }

        public void SetPoisonVisible(bool isVisible)
        {
            matBlock.SetFloat(Poison, isVisible ? 1f : 0f);
            ApplyMaterialBlock();
        }
        
        /// <summary>
        /// Shows the inner tile with Alpha 0 and Poison 1, then tweens Poison to 0 over fadeTime
        /// with an OutSine ease. Afterwards it sets Alpha back to 1 and deactivates the inner tile,
        /// so the tile ends hidden whatever its state was before.
        /// </summary>
        public async Task FlashPoison(float fadeTime)
        {
            innerTile.gameObject.SetActive(true);
            
            matBlock.SetFloat(Alpha, 0f);
            matBlock.SetFloat(Poison, 1f);
            ApplyMaterialBlock();

            var poison = 1f;
            await DOTween.To(() => poison, x =>
            {
                poison = x;
                matBlock.SetFloat(Poison, poison);
                ApplyMaterialBlock();
            }, 0f, fadeTime).SetEase(Ease.OutSine).WaitForCompletion();
            
            matBlock.SetFloat(Alpha, 1f);
            ApplyMaterialBlock();
            
            innerTile.gameObject.SetActive(false);
        }
        
        public IPromise Flash(Color flashColor, float fadeTime, float endAlpha = 1f)
        {
            // A coroutine cannot run on an inactive behaviour, so the caller gets an already
            // resolved promise and nothing is animated.
            if(!isActiveAndEnabled)
                return Promise.Resolved();

			// Resolving the previous promise before replacing it lets earlier callers finish. The
			// older coroutine then stops itself through the animId check.
			if (flashPromise != null
			    && flashPromise.IsPending())
				flashPromise.Resolve();

            matBlock.SetColor(AddColor, flashColor);
            ApplyMaterialBlock();

			flashPromise = new Promise();

            StartCoroutine(FlashCo(flashColor, fadeTime, endAlpha));

			return flashPromise;
        }

        private IEnumerator FlashCo(Color flashColor, float fadeTime, float endAlpha)
        {
            // Each run takes a new id. After every yield, a run whose id is no longer current
            // exits without touching the block or resolving flashPromise, which by then belongs to
            // the newer flash.
            ++animId;
            var id = animId;

            var startAlpha = 1f;
            var startColor = flashColor;
            
            var t = 0f;
            // Each frame, p = t / fadeTime clamped to 0..1 fades AddColor from flashColor to clear
            // and Alpha from 1 to endAlpha. For fadeTime 0.5 and t 0.25, p is 0.5 and both values
            // are halfway. If fadeTime is zero or less, the loop is skipped and flashColor stays
            // applied.
            while (t < fadeTime)
            {
                t += Time.deltaTime;
                var p = Mathf.Clamp01(t / fadeTime);
                
                matBlock.SetColor(AddColor, Color.Lerp(flashColor, Color.clear, p));
                matBlock.SetFloat(Alpha, Mathf.Lerp(startAlpha, endAlpha, p));
                ApplyMaterialBlock();

                yield return null;

                if (id != animId)
                    yield break;
            }

			if (flashPromise != null
			    && flashPromise.IsPending())
				flashPromise.Resolve();
        }

        public void ClearFlash()
        {
            matBlock.SetColor(AddColor, Color.clear);
            ApplyMaterialBlock();
        }
        
        public void DisableCollision()
        {
            collider.enabled = false;
        }

        public void EnableCollision()
        {
            collider.enabled = true;
        }

        public void Hide()
        {
            innerTile.gameObject.SetActive(false);
            outerTile?.gameObject.SetActive(false);
            onHide?.Invoke();
        }
        
        public void Show()
        {
            innerTile.gameObject.SetActive(true);
            outerTile?.gameObject.SetActive(true);
            onShow?.Invoke();
        }

        /// <summary>
        /// Returns entities on layerMask that touch this tile's collider, skipping team
        /// excludeTeam. It also skips any entity that Entity.IsLinked pairs with one already kept,
        /// so each linked group appears once, as its first collider in overlap order.
        /// </summary>
        public List<Entity> GetEntityOverlaps(LayerMask layerMask, EntityTeam excludeTeam)
        {
            if (!gameObject.activeInHierarchy)
                Debug.LogWarning("Trying to get collider overlaps from " + name + ", but this gameobject is inactive", this);
            
            var list = new List<Entity>();

            var filter = new ContactFilter2D();
            filter.SetLayerMask(layerMask);
            filter.useLayerMask = true;

            // The buffer has a fixed 32 slots: OverlapCollider fills at most 32 results, and any
            // further overlaps are not returned.
            var overlaps = new Collider2D[32];
            var overlapCount = Physics2D.OverlapCollider(collider, filter, overlaps);
            for (var i = 0; i < overlapCount; ++i)
            {
                var entity = overlaps[i].gameObject.GetComponent<Entity>();
                if (entity == null)
                    continue;
                
                if (entity.team == excludeTeam)
                    continue;
                
                var alreadyExists = false;
                foreach (var existingEntity in list)
                {
                    if (Entity.IsLinked(entity, existingEntity))
                    {
                        alreadyExists = true;
                        break;
                    }
                }

                if (alreadyExists)
                    continue;
                
                list.Add(entity);
            }
            
            return list;
        }

        public bool isGrindableSurface = false;
    }
}
