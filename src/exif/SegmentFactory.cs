/*
 * Maps a JPEG marker to a Segment subclass: APP1 and APP5 get their own classes and every other
 * marker gets a DummySegment, so Create never returns null.
 */
namespace RALVIRIX.ME2.exif {
  internal class SegmentFactory {
    private const int APP1_MARKER = 0xFFE1;
    private const int APP5_MARKER = 0xFFE5;

    public Segment Create(int marker) {
      Segment seg = null;
      switch(marker) {
      case APP1_MARKER:
        seg = new APP1Segment();
        break;
      case APP5_MARKER:
        seg = new APP5Segment();
        break;
      default:
        seg = new DummySegment();
        break;
      }
      return seg;
    }
  }
}
