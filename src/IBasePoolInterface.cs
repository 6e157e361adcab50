using UnityEngine;

/// <summary>
/// What every Pool<T> offers: park position, warm-up, and taking items out and back in.
/// </summary>
public interface IBasePoolInterface<T>
{
    void SetInitialPosition(Vector3 initialPosition);
    void Warm(int initialCount);
    T CreateItem();
    T GetItem();
    void ReturnItem(T item);
}
