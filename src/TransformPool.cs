/*
 * Manages a queue-based pool of Transform instances. Initialize sets the start position and then
 * warms the pool, the order needed because CreateItem places each new instance at initialPosition.
 * GetItem hands out queued items and returns null when none are left; ReturnItem moves an item
 * back to the start position and queues it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformPool : MonoBehaviour 
{
	public Transform itemContainer;
	public Transform itemPrefab;

	//----- Internal variables -----/
	protected Queue<Transform> items;
	protected Transform tempItem;
	protected Vector3 initialPosition;
	protected int initialCount;
	protected int createdItemCount;
	private Transform temp;

	//----- Functions -----/
	protected virtual void Initialize(Vector3 initPosition, int count)
	{
		SetInitialPosition(initPosition);
		Warm(count);
	}

	public void SetInitialPosition(Vector3 initialPosition)
	{
		initialPosition.z = 0f;
		this.initialPosition = initialPosition;
	}

	public void Warm(int initialCount)
	{
		this.initialCount = initialCount;
		items = new Queue<Transform>();

		for (int i = 0; i < initialCount; i++)
			items.Enqueue(CreateItem());
	}

	public Transform CreateItem()
	{
		createdItemCount++;
		return Instantiate(itemPrefab, initialPosition, Quaternion.identity, itemContainer);
	}

	public virtual Transform GetItem()
	{
		//---- We must create a new item if we still have items ----/
		if (items.Count == 0 && createdItemCount < this.initialCount)
		{
			temp = CreateItem();
			return temp;
		}

		//---- Pull an item from the queue if we have any ----/
		if (items.Count > 0)
		{
			temp = items.Dequeue();
			return temp;
		}

        return null;
	}

	public virtual void ReturnItem(Transform item)
	{
		item.position = initialPosition;
		items.Enqueue(item);
	}
}
