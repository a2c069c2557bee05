using UnityEngine;

/// <summary>
/// Custom滚动子项基类
/// </summary>
public class CustomScrollItem : MonoBehaviour {
	/// <summary>
    /// 设置滚动数据,传递子项的数据
    /// </summary>
    /// <param name="data">子项数据</param>
	public virtual void SetData(object data) {
		
	}

	/// <summary>
	/// 点击数据项
	/// </summary>
	public virtual void OnClick() {
	}
}
