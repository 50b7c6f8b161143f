/// <summary>
/// Playback modes: idle loop, or single plays ending differently, or loop-then-idle.
/// </summary>
public enum EShepAnimBehavior
{
	loop_idle,
	play_once,
	play_once_and_hide,
	play_once_and_destroy,
	play_once_then_idle,
	play_loop_and_then_idle
}
