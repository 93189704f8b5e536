/// <summary>
/// 페이스북 초대 목록 (UIWrapContent 그대로 사용)
/// </summary>
public class CWrapFacebookInvite : UIWrapContent
{
}
