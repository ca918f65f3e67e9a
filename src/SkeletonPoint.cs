/// <summary>
/// 骨骼挂点类型列表
/// </summary>
public class SkeletonPoint: UnityEngine.MonoBehaviour {

    /// <summary>
    /// 挂点类型列表
    /// </summary>
    public int[] keletonTypes;

    /// <summary>
    /// 骨骼挂点列表
    /// </summary>
    public UnityEngine.Transform[] keletonTrans;

    /// <summary>
    /// Returns the entry of keletonTrans at the index of the first match in keletonTypes, or null
    /// if nothing matches; keletonTrans must be at least as long as keletonTypes.
    /// </summary>
    public UnityEngine.Transform GetPoint(int s)
    {
        for (int i = 0; i < keletonTypes.Length; ++i) {
            if (s == keletonTypes[i]) {
                return keletonTrans[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for a null object; otherwise returns the attached component, adding one only
    /// when none exists.
    /// </summary>
    public static SkeletonPoint Get(UnityEngine.GameObject go)
    {
        if (go == null)
            return null;

        SkeletonPoint skeleton = go.GetComponent<SkeletonPoint>();

        if (skeleton == null) {
            skeleton = go.AddComponent<SkeletonPoint>();
        }

        return skeleton;
    }
}
