// Stand-in for UniRx (UniRx.Async): the namespace that the game's files open; nothing of UniTask is called.
namespace UniRx.Async
{
    public readonly struct UniTask
    {
    }
}
