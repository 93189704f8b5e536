using UnityEngine;

/// <summary>
/// 커버플로우 슬롯 색 (CCoverFlowSlot 의 RequireComponent)
/// </summary>
public class CCoverFlowColor : MonoBehaviour
{
}
