/*
 * Reassigns the shader of every material on this object's mesh and skinned mesh renderers at
 * Start, looking each one up by its current name through Shader.Find. Names from both renderer
 * kinds are gathered into one list before any shader is changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DLFixShader : MHGameObject
{
	private void Start()
	{
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		int count = meshRenderers.Length;
		List<Material> materials = new List<Material>();
		List<string> shaderNames = new List<string>();
		for (int i = 0; i < count; i++)
		{
			// Reading materials on a renderer gives that renderer its own instanced copies, so the
			// reassignment touches only this object.
			int materialCount = meshRenderers[i].materials.Length;
			for (int j = 0; j < materialCount; j++)
			{
				Material material = meshRenderers[i].materials[j];
				materials.Add(material);
				shaderNames.Add(material.shader.name);
			}
		}
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		count = skinnedMeshRenderers.Length;
		for (int k = 0; k < count; k++)
		{
			int materialCount = skinnedMeshRenderers[k].materials.Length;
			for (int l = 0; l < materialCount; l++)
			{
				Material material = skinnedMeshRenderers[k].materials[l];
				materials.Add(material);
				shaderNames.Add(material.shader.name);
			}
		}
		// The names are collected first and then reapplied in the same order, so materials and
		// shaderNames stay index-aligned.
		for (int m = 0; m < materials.Count; m++)
		{
			materials[m].shader = Shader.Find(shaderNames[m]);
		}
	}
}
