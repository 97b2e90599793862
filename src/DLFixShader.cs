using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reassigns each material's shader by its own name at load, which looks the shader up again in the
/// running build.
/// </summary>
public class DLFixShader : MHGameObject
{
	private void Start()
	{
		MeshRenderer[] componentsInChildren = base.GetComponentsInChildren<MeshRenderer>();
		int num = componentsInChildren.Length;
		List<Material> list = new List<Material>();
		List<string> list2 = new List<string>();
		for (int i = 0; i < num; i++)
		{
			// Reading .materials gives per-renderer instances, so the change touches only this
			// object and not shared assets.
			int num2 = componentsInChildren[i].materials.Length;
			for (int j = 0; j < num2; j++)
			{
				Material material = componentsInChildren[i].materials[j];
				list.Add(material);
				list2.Add(material.shader.name);
			}
		}
		SkinnedMeshRenderer[] componentsInChildren2 = base.GetComponentsInChildren<SkinnedMeshRenderer>();
		num = componentsInChildren2.Length;
		for (int k = 0; k < num; k++)
		{
			int num3 = componentsInChildren2[k].materials.Length;
			for (int l = 0; l < num3; l++)
			{
				Material material2 = componentsInChildren2[k].materials[l];
				list.Add(material2);
				list2.Add(material2.shader.name);
			}
		}
		// The names are collected first and then reapplied in the same order, so list and list2
		// stay index-aligned.
		for (int m = 0; m < list.Count; m++)
		{
			list[m].shader = Shader.Find(list2[m]);
		}
	}
}
