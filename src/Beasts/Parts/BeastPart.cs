/*
 * Base for beast parts. Awake caches the entity, tile and owning beast from this object and its
 * parents. Reset runs when the component is added in the editor; it adds a tile flash and applies
 * the subclass's layer and tag.
 */
using BeastBreaker.Rendering;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Parts;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(Tiles.Tile))]
[RequireComponent(typeof(Collider2D))]
public abstract class BeastPart : VoBehaviour
{
	public Entity entity { get; private set; }

	public Tiles.Tile tile { get; private set; }

	public Beast beast { get; private set; }

	protected abstract GameLayer layer { get; }

	protected abstract string tag { get; }

	protected virtual void Reset()
	{
		base.gameObject.AddComponent<EntityTileFlash>();
		base.gameObject.layer = (int)layer;
		base.gameObject.tag = tag;
	}

	protected virtual void Awake()
	{
		entity = GetComponent<Entity>();
		tile = GetComponent<Tiles.Tile>();
		beast = GetComponentInParent<Beast>();
	}
}
