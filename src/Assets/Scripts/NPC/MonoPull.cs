/*
 * Named object pools built from this object's children: each child is one pool, its first child is
 * the template for new objects and its other children are the starting pooled objects. Init must
 * run before any other call, and it sets the static Instance. Pop hands out an inactive object,
 * cloning the template when none is free. Return deactivates the object so it can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour {

	public static MonoPull Instance;

	private class PullNode
	{
		public GameObject obj;
		public bool active;
	}

	Dictionary<string, List<PullNode>> pools;
	Dictionary<string, GameObject> templates;

	public void Init()
	{
		Instance = this;
		pools = new Dictionary<string, List<PullNode>>();
		templates = new Dictionary<string, GameObject>();

		for (int i = 0; i < transform.childCount; i++)
		{
			var childTransform = transform.GetChild(i);
			pools.Add(childTransform.name, new List<PullNode>());
			templates.Add(childTransform.name, childTransform.GetChild(0).gameObject);

			for (int j = 1; j < childTransform.childCount; j++)
			{
				pools[childTransform.name].Add(
					new PullNode()
                    {
                        obj = childTransform.GetChild(j).gameObject
                    }
                );
			}
		}
	}

    public GameObject Pop(string key)
    {
        // An unknown key throws KeyNotFoundException from the dictionary.
        var node = pools[key].Find(x => !x.active);

        if (node == null)
            node = Extend(key);

        node.active = true;
        node.obj.SetActive(true);

        return node.obj;
    }

    public void Return(GameObject obj, string key)
    {
        var node = pools[key].Find(x => x.obj == obj);
		node.active = false;
		node.obj.SetActive(false);
    }

    public void Return(GameObject obj)
    {
        // Searches every pool for the object; an object in no pool makes First throw
        // InvalidOperationException.
        var pair = pools.First(x => x.Value.Find(y => y.obj == obj) != null);
        Return(obj, pair.Key);
    }

	PullNode Extend(string key)
	{
		GameObject extendObj = Instantiate(templates[key]);
		extendObj.transform.SetParent(templates[key].transform.parent);

		PullNode node = new PullNode() { obj = extendObj };
		pools[key].Add(node);

		return node;
	}
}
