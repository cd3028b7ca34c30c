/*
 * Builds worlds, regions and segments, and tracks which segment positions are shown. ShowSegment
 * and HideSegment take a Segment, while ShownSegments and RemoveFromShownSegements work with
 * SegmentPosition.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
	public interface IWorldGenerator
	{
		void GenerateRegion( Region region );
		void GenerateSegment( Segment segment );
		
		void ShowSegment( Segment segment );
		void HideSegment( Segment segment );
		IEnumerable<SegmentPosition> ShownSegments { get; }
		
		GeneratedWorld GenerateNewWorld();
		void ValidateWorldData( GeneratedWorld world );
		/// <summary>
		/// Takes separate callbacks for the start and the end of loading a region.
		/// </summary>
		void LoadRegion( Region region, System.Action beginCallback, System.Action endCallback );
		void Reset();
		void RemoveFromShownSegements( SegmentPosition segmentPosition );
	}
}
