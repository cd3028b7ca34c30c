/*
 * Gives any object a settable Vector2f coordinate.
 */
namespace csDelaunay {
	public interface ICoord {
		Vector2f Coord {
			get;
			set;
		}
	}
}
