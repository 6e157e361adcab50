/*
 * Keeps a fixed-size pool of prefab instances in a queue. Warm must run before GetItem or
 * ReturnItem because it creates the queue, and SetInitialPosition should run before Warm because
 * items are instantiated at initialPosition. When the queue is empty, GetItem returns null and
 * does not grow the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> : MonoBehaviour, IBasePoolInterface<T> where T : MonoBehaviour 
{
	public Transform itemContainer;
	public T itemPrefab;

	//----- Internal variables -----/
	protected Queue<T> items;
	protected T tempItem;
	protected Vector3 initialPosition;
	protected int initialCount;
	protected int createdItemCount;

	//----- Functions -----/
	public void SetInitialPosition(Vector3 initialPosition)
	{
		// Z is forced to 0 so pooled items sit on the 2D plane.
		initialPosition.z = 0f;
		this.initialPosition = initialPosition;
	}

	public void Warm(int initialCount)
	{
		this.initialCount = initialCount;
		items = new Queue<T>();

		for (int i = 0; i < initialCount; i++)
			items.Enqueue(CreateItem());
	}

	public T CreateItem()
	{
		createdItemCount++;
		return Instantiate(itemPrefab, initialPosition, Quaternion.identity, itemContainer);
	}

	public virtual T GetItem()
	{
		if (items.Count > 0)
			return items.Dequeue();

		return null;
	}

	public virtual void ReturnItem(T item)
	{
		// A returned item is only moved back to the start position; it is not deactivated here.
		item.transform.position = initialPosition;
		items.Enqueue(item);
	}
}
