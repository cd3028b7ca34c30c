/*
 * Lists three orientations. default(Winding) is CLOCKWISE, not NONE, since CLOCKWISE is zero.
 */
namespace csDelaunay {
	public enum Winding {
		CLOCKWISE,
		COUNTERCLOCKWISE,
		NONE
	}
}
