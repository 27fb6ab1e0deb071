/*
 * Keeps a tally for one CharacterType, fixed at construction, whose count grows through Increment
 * or ++ until Clear resets it to zero. Operators compare a mark to a CharacterType, compare two
 * marks by count, and read a mark as true once its count is above zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CaptureMark
{
    #region Variables
    private CharacterType _characterType;
    private int _count;
    #endregion

    #region Constructors
    public CaptureMark(CharacterType ct) {
        _characterType = ct;
    }
    #endregion

    #region Properties
    public CharacterType characterType {
        get { return _characterType; }
    }

    public int count {
        get { return _count; }
    }
    #endregion

    #region Methods
    public void Clear() {
        _count = 0;
    }

    public void Increment() {
        _count++;
    }

    public override bool Equals (object o) {
        var cm = o as CaptureMark;
        // Casting to object forces a reference check; cm == null would select the overloaded
        // operator and read count from null.
        if ((object)cm == null) return false;
        return cm == this;
    }

    public override int GetHashCode() {
        return _count;
    }

    public override string ToString () {
        return string.Format ("CaptureMark {{{0}, {1}}}", _characterType, _count);
    }
    #endregion

    #region Operators

    public static implicit operator bool(CaptureMark cm) {
        return cm.count > 0;
    }

    /// <summary>
    /// Two marks are equal when their counts match, whatever their character types; Equals and
    /// GetHashCode follow this rule.
    /// </summary>
    public static bool operator ==(CaptureMark cm, CaptureMark c2) {
        return cm.count == c2.count;
    }

    public static bool operator !=(CaptureMark cm, CaptureMark c2) {
        return !(cm.count == c2.count);
    }

    public static bool operator ==(CaptureMark cm, CharacterType ct) {
        return cm.characterType == ct;
    }

    public static bool operator ==(CharacterType ct, CaptureMark cm) {
        return cm == ct;
    }

    public static bool operator !=(CaptureMark cm, CharacterType ct) {
        return !(cm == ct);
    }

    public static bool operator !=(CharacterType ct, CaptureMark cm) {
        return !(cm == ct);
    }

    /// <summary>
    /// Changes and returns the same instance, so cm++ and ++cm both change the original mark.
    /// </summary>
    public static CaptureMark operator++(CaptureMark cm) {
        cm.Increment();
        return cm;
    }
    #endregion
}
