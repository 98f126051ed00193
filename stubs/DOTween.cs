// Stand-in for DOTween: Player.cs only imports DG.Tweening, so the namespace is all that is needed.
namespace DG.Tweening {
	// a namespace needs a type to exist in a compiled library
	static class DOTween {
	}
}
