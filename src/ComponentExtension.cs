/*
 * Returns the components of type T found on a component's descendants, after removing any that sit
 * on the component's own GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ComponentExtension {
    /// <summary>
    /// 指定したComponentを子から取得し、自分を除外した結果を返す。
    /// </summary>
    public static IEnumerable<T> GetComponentsInChildrenWithoutSelf<T>(this Component self, bool includeInactive = false) where T : Component {
        return self.GetComponentsInChildren<T>(includeInactive).Where(c => self.gameObject != c.gameObject);
    }
}
