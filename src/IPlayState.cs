public interface IPlayState
{
	void on_enter();
	void on_swing();
}
