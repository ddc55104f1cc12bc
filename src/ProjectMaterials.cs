using UnityEngine;

/// <summary>
/// Materials shared by the whole project. The physic materials tell walls and cars apart in
/// contacts, so scene colliders use these same objects.
/// </summary>
public static class ProjectMaterials
{
	public static PhysicMaterial physicCar = new PhysicMaterial("Car");
	public static PhysicMaterial physicWalls = new PhysicMaterial("Walls");
	public static Material skids = Resources.Load<Material>("Materials/Skidmarks");
	public static Material spriteShine = Resources.Load<Material>("Materials/SpriteShine");
}
