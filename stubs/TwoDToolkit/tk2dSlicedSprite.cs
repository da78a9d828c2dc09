// Stands in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite; with nothing drawn it is a sprite
// like any other (see tk2dBaseSprite).
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
