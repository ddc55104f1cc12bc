using UnityEngine;

public class ButtonShineAnimation : MonoBehaviour
{
	public SpriteRenderer display;
	Shader shaderBefore;
	float animTime = 0.5f;
	float currentTime;
	Material mat;
	Material matBefore;
	bool endNextFrame;

	/// <summary>
	/// Does nothing when inactive, since Update would never restore the material.
	/// </summary>
	public void Shine()
	{
		if (!gameObject.activeInHierarchy)
			return;
		matBefore = display.sharedMaterial;
		mat = new Material(ProjectMaterials.spriteShine);
		// A fresh Material per shine, destroyed once the original sharedMaterial is restored.
		display.material = mat;

		mat.SetFloat("_Progress", 1.4f); // start off
		currentTime = 0;
		endNextFrame = false;

		enabled = true;
	}

	void Update() // control the light moving
	{
		if (!endNextFrame) // this makes it end when the light has completely left the screen
		{
			currentTime += Time.deltaTime;
			if (currentTime > animTime)
			{
				endNextFrame = true;
				currentTime = animTime;
			}

			// Runs _Progress from 1.4 down to -0.4 over animTime.
			mat.SetFloat("_Progress", 1 + 0.8f - (currentTime / animTime) * 1.8f - 0.4f);
		}
		else
		{
			// Waits one extra frame at the end value before restoring the original material.
			Finished();
		}
	}

	void Finished()
	{
		enabled = false;
		display.material = matBefore;
		Destroy(mat);
	}
}
