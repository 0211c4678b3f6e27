using UnityEngine;

/// <summary>
/// Sets render queues on shared materials once per run, then removes itself.
/// </summary>
public class RenderQueueSorter : MonoBehaviour 
{
	[System.Serializable]
	public class QueueGroup
	{
		public int queue;
		public Material[] materials;
	}
	
	public QueueGroup[] queueGroups;
	
	static bool queuesSet = false;
	
	void Awake ()
	{
		// Skip if the queues were already set, because the materials are shared objects.
		if (queuesSet)
		{
			Destroy(this);
			return;
		}
		
		// Go through each group and set each of its materials to the right queue
		for (int i = 0; i < queueGroups.Length; i++)
		{
			QueueGroup group = queueGroups[i];
			for (int j = 0; j < group.materials.Length; j++)
			{
				// Null slots are skipped; a null materials array itself would throw.
				if (group.materials[j] != null) group.materials[j].renderQueue = group.queue;
			}
		}
		
		queuesSet = true;
		Destroy(this);
	}
}
