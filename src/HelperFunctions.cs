using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>What DetectListVariable_BySpecificValue does with the matches it finds.</summary>
public enum ListFunctionType { RemoveAll, RemoveAtIndex }

/// <summary>Small list, position and parenting helpers used by server-side spawning code.</summary>
public static class HelperFunctions
{
    /// <summary>True when no walkable ground lies within _range of the position.</summary>
    public static bool CheckIfPositionIsOutOfRange(Vector3 _position, float _range)
    {
        return !NavMesh.SamplePosition(_position, out NavMeshHit _hit, _range, -1);
    }

    public static void Server_AlterPos_SetParent(GameObject _child, GameObject _parent, bool _worldPositionStays)
    {
        _child.transform.SetParent(_parent.transform, _worldPositionStays);
    }

    /// <summary>Removes every entry equal to the value, or only the first one; returns the list.</summary>
    public static List<T> DetectListVariable_BySpecificValue<T>(List<T> _list, T _value, ListFunctionType _functionType)
    {
        switch (_functionType)
        {
            case ListFunctionType.RemoveAll:
                _list.RemoveAll(x => EqualityComparer<T>.Default.Equals(x, _value));
                break;
            case ListFunctionType.RemoveAtIndex:
                int _index = _list.IndexOf(_value);
                if (_index >= 0) _list.RemoveAt(_index);
                break;
        }
        return _list;
    }

    public static bool DetectListVariable_ForDuplicates<T>(List<T> _list, T _value)
    {
        return _list.Contains(_value);
    }

    /// <summary>Runs the action with the object's component of type T, if it has one.</summary>
    public static void DoIfNotNull<T>(this GameObject _object, Action<T> _action) where T : Component
    {
        if (_object == null) return;
        T _component = _object.GetComponent<T>();
        if (_component != null) _action(_component);
    }
}
