// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Transform : UnityEngine.Component, System.Collections.IEnumerable
    {
        public int childCount { get; set; }
        public virtual dynamic DOLocalMove(UnityEngine.Vector3 a0, float a1) { return default; }
        public virtual UnityEngine.Transform Find(string n) { return default; }
        public virtual UnityEngine.Transform FindChild(string n) { return default; }
        public UnityEngine.Vector3 forward { get; set; }
        public virtual UnityEngine.Transform GetChild(int index) { return default; }
        public virtual UnityEngine.Vector3 InverseTransformPoint(UnityEngine.Vector3 position) { return default; }
        public UnityEngine.Vector3 localEulerAngles { get; set; }
        public UnityEngine.Vector3 localPosition { get; set; }
        public UnityEngine.Quaternion localRotation { get; set; }
        public UnityEngine.Vector3 localScale { get; set; }
        public UnityEngine.Matrix4x4 localToWorldMatrix { get; set; }
        public virtual void LookAt(UnityEngine.Vector3 worldPosition) { }
        public UnityEngine.Transform parent { get; set; }
        public UnityEngine.Vector3 position { get; set; }
        public UnityEngine.Vector3 right { get; set; }
        public virtual void Rotate(UnityEngine.Vector3 eulers) { }
        public UnityEngine.Quaternion rotation { get; set; }
        public virtual void SetAsFirstSibling() { }
        public virtual void SetAsLastSibling() { }
        public virtual void SetParent(UnityEngine.Transform parent, bool worldPositionStays) { }
        public virtual void SetParent(UnityEngine.Transform p) { }
        public virtual void SetSiblingIndex(int index) { }
        public virtual UnityEngine.Vector3 TransformDirection(UnityEngine.Vector3 direction) { return default; }
        public virtual UnityEngine.Vector3 TransformPoint(UnityEngine.Vector3 position) { return default; }
        public virtual void Translate(UnityEngine.Vector3 translation) { }
        public UnityEngine.Vector3 up { get; set; }
        public UnityEngine.Matrix4x4 worldToLocalMatrix { get; set; }
        public IEnumerator GetEnumerator() { yield break; }
    }
}

