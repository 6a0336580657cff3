/*
 * Integer helpers that clamp a brush size and ramp a value into a 0-255 byte.
 */
namespace ixbeZa
{
	public static class PaintTools
	{

		// return int between brushSize and max
		public static int ClampBrushInt (int value, int brushSize, int max)
		{
			return (value < brushSize) ? brushSize : ((value > max) ? max : value);
		}
		
		// return between 0-255
		public static byte LerpByte(byte from, int to, int value)
		{
			// Rising ramp, for example from 10, to 20, value 15 gives 255*5/10 = 127 after integer
			// division.
			if (from < to) {
				if (value < from)
					return 0;
				else  if (value > to)
					return 255;
				else
					return (byte)(255 * (value - from)/(to - from));
			} else {
				// This is reached only when from >= to, so it returns 0 only when they are equal.
				if (from <= to)
					return 0;
				else  if (value < to)
					return 255;
				else  if (value > from)
					return 0;
				else
					return (byte)(255 - 255 * (value - to)/(from - to));
			}
		}
		
		
	}

}
