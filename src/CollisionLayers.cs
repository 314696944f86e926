/// <summary>
/// Position equals the Unity layer index (0–31), so the placeholder names keep later layers
/// aligned.
/// </summary>
public enum CollisionLayers {
	Default,
	TransparentFX,
	IgnoreRaycast,
	Some3,
	Water,
	Some5,
	Some6,
	Some7,
	PlayerBody,
	Background,
	/// <summary>
	/// As a mask bit use 1 &lt;&lt; (int)layer; EnemyBody is 10, giving 1024.
	/// </summary>
	EnemyBody,
	Empty2,
	Dead,
	Empty3,
	GUI,
	Loot,
	GUI_Element,
	PlayerBuilding,
	EnemyBuilding,
	TintTarget,
	DragSlot,
	Pet,
	PlayerProjectiles,
	ProjectilePermeable,
	EnemyProjectiles,
	// CharController's names for the layers of each side: the player's side is team 8, as its bodies' layer
	// is 8. They end with EnemyProjectiles, so NoCollision stays 25.
	CHARACTER_LAYER_MY = PlayerBody,
	CHARACTER_LAYER_ENEMY = EnemyBody,
	BUILDING_TEAM_8 = PlayerBuilding,
	BUILDING_TEAM_7 = EnemyBuilding,
	PROJECTILE_LAYER_0 = PlayerProjectiles,
	PROJECTILE_LAYER_1 = EnemyProjectiles,
	NoCollision,
	HeroPersonalCamera,
	Loading,
	GUI2,
	Distortion,
	Empty4,
	RenderTexture
}
