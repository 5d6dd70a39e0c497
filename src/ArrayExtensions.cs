/// <summary>Small helpers for fixed arrays.</summary>
public static class ArrayExtensions
{
    /// <summary>A copy of the array with the item appended.</summary>
    public static T[] AddItem<T>(this T[] _array, T _item)
    {
        T[] _newArray = new T[_array.Length + 1];
        _array.CopyTo(_newArray, 0);
        _newArray[_array.Length] = _item;
        return _newArray;
    }
}
