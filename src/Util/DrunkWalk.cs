/*
 * Carves an open cave out of an all-solid grid with a random walk that starts at the centre. The
 * constructor fills the grid with solid cells; Walk must then be called to carve, and World reads
 * the result through GetCell.
 */
using System;

namespace Lore.Util
{
	public class DrunkWalk
	{
		public int Width, Height, StopConstant;
		public float StopPercent;

		private Cell[] Cells;

		public DrunkWalk(int width, int height, int stopConstant = 0, float stopPercent = 0.5f)
		{
			// Set stopConstant to stopPercent of the area if undefined!
			if (stopConstant == 0)
			{
				// e.g. a 40 by 30 grid at 0.5 gives 600 steps.
				stopConstant = (int)(width * height * stopPercent);
			}

			Width = width;
			Height = height;
			StopConstant = stopConstant;
			StopPercent = stopPercent;

			Cells = new Cell[Height * Width];

			// Default initialization for the cells.
			for (long i = 0; i < Height; i++)
			{
				for (long j = 0; j < Width; j++)
				{
					Cells[i * Width + j] = new Cell()
					{
						X = (int)j,
						Y = (int)i,
						Solid = true
					};
				}
			}
		}

		/// <summary>
		/// Do the drunk walk.
		/// </summary>
		/// <returns>this</returns>
		public DrunkWalk Walk()
		{
			var r = new Random();

			int x = Width / 2;
			int y = Height / 2;

			int c = 0;

			for (int i = 0; i < StopConstant; i++)
			{
				// c counts tiles opened for the first time; revisits don't add to it.
				if (Cells[y * Width + x].Solid)
					c++;

				Cells[y * Width + x].Solid = false;

				int xOld = x;
				int yOld = y;

				// Retries until the position changes, since a move blocked by the border leaves it
				// where it was.
				while (x == xOld && y == yOld)
				{
					switch (r.Next(0, 4))
					{
						// West
						case 0:
							// Moves stay within 1..Width-2 and 1..Height-2, so the outer ring of
							// tiles always stays solid.
							if (x > 1)
								x--;
							break;

						// East
						case 1:
							if (x < Width - 2)
								x++;
							break;

						// South
						case 2:
							if (y > 1)
								y--;
							break;

						// North
						case 3:
							if (y < Height - 2)
								y++;
							break;
					}
				}

				// Ends early once half the grid is open, e.g. 600 of 1200 tiles.
				if (c >= 0.5 * Width * Height)
					break;
			}

			return this;
		}

		/// <summary>
		/// Get a cell at an index.
		/// </summary>
		/// <param name="i">Index</param>
		/// <returns>Cell</returns>
		public Cell GetCell(int i)
		{
			return Cells[i];
		}

		/// <summary>
		/// Get a cell at a position.
		/// </summary>
		/// <param name="x">X position</param>
		/// <param name="y">Y position</param>
		/// <returns>Cell</returns>
		public Cell GetCell(int x, int y)
		{
			return GetCell(y * Width + x); 
		}
	}
}
