/*
 * Builds a 25-by-25 QR symbol from alphanumeric text and returns it as a string of 0s and 1s.
 * ReturnQRBinaryString calls PopulateQRFrame, which resets the cursor, rebuilds a template grid of
 * fixed cells, open data cells (-1) and reserved format cells (-2), and sets codeword counts for
 * the chosen error correction level. GetEncodedData turns the text into mode, count and data bits
 * and pads them to the message length. It then appends Reed-Solomon error correction codewords,
 * found by repeated polynomial division over an antilog table, and seven zero bits. NextModule
 * walks the grid in two-column zigzag strips from the bottom-right and writes one bit into each
 * open cell; ApplyMask then flips masked data cells, and the format string for level and mask is
 * written twice into the reserved cells. All steps share instance fields, so they must run in that
 * order.
 */
using UnityEngine;

/// <summary>
/// Unity component that keeps all encoder state in fields; its three public methods are
/// ReturnQRBinaryString, PopulateQRFrame and GetEncodedData.
/// </summary>
public class PopulateQR : MonoBehaviour
{
	/// <summary>
	/// Text being encoded; set by PopulateQRFrame and measured and converted by GetEncodedData.
	/// </summary>
	string testQRString;

	/// <summary>
	/// Must be exactly one uppercase letter of these four; any other value keeps the codeword
	/// counts from the previous call (zero on the first), builds no generator coefficients and
	/// makes the format string lookup return null.
	/// </summary>
	public string errorCorrectionLevel; // L, M, Q, H
	/// <summary>
	/// Also the digit of the format string key; a value outside 0 to 7 skips masking and builds a
	/// key such as "L8" that LookUpFormatString cannot find.
	/// </summary>
	public int tryMask = 0; // values 0 - 7

	/// <summary>
	/// Direction of the current strip: true moves toward higher row numbers, which print nearer the
	/// top because the output walks array rows from the last index down.
	/// </summary>
	bool placingUp = true;
	/// <summary>
	/// One-based cursor row; row 1 is array index 0, the bottom line of the printed symbol.
	/// </summary>
	int updaterow = 1;

	/// <summary>
	/// Full bit string placed into the grid, one character per cell: message codewords, error
	/// correction codewords, then the remainder zeros.
	/// </summary>
	string dataBinary;
	/// <summary>
	/// Number of message bits, messageCodewords times 8, e.g. 34 * 8 = 272 for level L; terminator
	/// and padding fill the data up to this length.
	/// </summary>
	int totalCodewordBits;
	/// <summary>
	/// Length of dataBinary, which GetBit treats as the end of the placeable bits.
	/// </summary>
	int binaryLength;
	/// <summary>
	/// Index of the next dataBinary character to place; it advances once for each open cell filled.
	/// </summary>
	int currentBit = 0;
	/// <summary>
	/// Set by MoveUp or MoveDown when the cursor steps past column 1, which ends the placement
	/// loop.
	/// </summary>
	bool finished = false;

	//Step 1 - Create a grid of 25 squares -> 25 rows and columns
	const int RowLimit = 25;

	/// <summary>
	/// One-based cursor column; PopulateQRFrame starts it at 25, the rightmost column, and
	/// InitialiseVariables leaves it alone.
	/// </summary>
	int updatecolumn = 0;

	const int ColumnLimit = 25;

	//Step 2 - Derive the number of codewords based on the data quantity and error correction level
	const string errorCorrectionLow = "L";
	const string errorCorrectionMed = "M";
	const string errorCorrectionQua = "Q";
	const string errorCorrectionHig = "H";

	/// <summary>
	/// Every level splits the same 44 codewords between message and correction (34 + 10, 28 + 16,
	/// 22 + 22, 16 + 28), so when the text fits, the placed string is 44 * 8 + 7 = 359 bits at
	/// every level.
	/// </summary>
	const int messageCodewordsL = 34;
	const int errorCorrectionCodewordsL = 10;

	const int messageCodewordsM = 28;
	const int errorCorrectionCodewordsM = 16;

	const int messageCodewordsQ = 22;
	const int errorCorrectionCodewordsQ = 22;

	const int messageCodewordsH = 16;
	const int errorCorrectionCodewordsH = 28;

	/// <summary>
	/// One-based column that strips skip: array column index 6, which holds fixed cells in every
	/// row. Right-hand columns of a pair are odd above it and even below it, so pairs are (25, 24)
	/// ... (9, 8), then (6, 5), (4, 3), (2, 1).
	/// </summary>
	const int avoidColumn = 7;

	/// <summary>
	/// Seven zero bits appended after the error correction codewords; they are the last bits placed
	/// into the grid.
	/// </summary>
	string remainderZeros = "0000000";
	/// <summary>
	/// Three-bit form of tryMask, e.g. mask 5 gives "101"; set in PopulateQRFrame after masking.
	/// </summary>
	string maskBits;
	/// <summary>
	/// Two-bit level code set in DerriveErrorCorrectionInfo: L 01, M 00, Q 11, H 10.
	/// </summary>
	string errorCorrectionBits;

	// Create alphanumeric table with <index, value> pairs
	string mathTablePath;
	string alphanumericTable;
	/// <summary>
	/// Parallel arrays: alphanumericIndex[i] is a one-character string and
	/// alphanumericIntegerResult[i] its value, which always equals i.
	/// </summary>
	string[] alphanumericIndex;
	int[] alphanumericIntegerResult;

	/// <summary>
	/// Table size and also the multiplier applied to the first character of each pair in
	/// TextToBinaryString.
	/// </summary>
	const int alphanumericSize = 45;

	//Create antilog lookup table
	string antilogTable;
	/// <summary>
	/// antilogValue[e] is the field value for exponent e. Each entry is the previous one doubled,
	/// XORed with 285 when the doubling passes 255: 128 * 2 = 256 and 256 ^ 285 = 29 at index 8.
	/// Index 255 wraps back to 1.
	/// </summary>
	int[] antilogValue;

	//Create format string lookup table
	string formatStringTable;
	/// <summary>
	/// Parallel arrays keyed by level letter plus mask digit, such as "Q4"; the fifteen-character
	/// format string for that key sits at the same index in formatStringResult.
	/// </summary>
	string[] formatStringIndex;
	string[] formatStringResult;

	/// <summary>
	/// Four levels times eight masks.
	/// </summary>
	const int FormatStringTableSize = 32;

	//Create mode indicator -> alphanumeric mode = 0010

	const string modeIndicator = "0010";

	//Create character count indicator - assuming 9 bit integer size for version 1 -9

	const int CharacterCountIndicatorSize = 9;

	//Create terminator
	string terminator;

	//Create mod 8 padding
	string mod8Padding;

	//Add padding
	const string padWord = "1110110000010001";
	/// <summary>
	/// padWord is this byte followed by 00010001; DeriveBytePadding appends padWord while two or
	/// more bytes remain and padByte for a final single byte.
	/// </summary>
	const string padByte = "11101100";

	//Step 3 - Determine error correction using Reed Solomon error correction algorithm
	//Step 4 - Create 2D packet containing data and error checking
	//Step 5 - Add padding

	//Create generator polynomial
	const string generatorPolynomial = "10100110111";
	/// <summary>
	/// Equals the binary string above read as a number: 1024 + 256 + 32 + 16 + 4 + 2 + 1 = 1335.
	/// </summary>
	const int generatorPolynomialInt = 1335;

	//Create byte padding
	string bytePadding;

	const int GFModulo = 285;

	/// <summary>
	/// Nine-bit binary count of input characters, e.g. 5 characters give "000000101".
	/// </summary>
	string characterCountIndicator;

	//Create encoded data
	string encodedData;
	/// <summary>
	/// Generator polynomial as alpha exponents, highest degree first, with one more entry than
	/// errorCorrectionCodewords; index 0 holds exponent 0, a lead coefficient of 1.
	/// </summary>
	int[] codewordCoefficients;

	//Begin iterative loop
	int[] messagePolynomial;

	/// <summary>
	/// Working dividend during division, with index 0 as the current lead term; after every
	/// Iteration call its first errorCorrectionCodewords entries are the error correction
	/// codewords.
	/// </summary>
	int[] WIPPolynomial;

	/// <summary>
	/// Generator scaled by the current lead term, as integer coefficients.
	/// </summary>
	int[] StepaPolynomial;
	/// <summary>
	/// Result of XORing the scaled generator into the working polynomial, before the cleared lead
	/// term is dropped.
	/// </summary>
	int[] XORPolynomial;
	/// <summary>
	/// Count of Iteration calls since GetEncodedData reset it; the working length shrinks by one
	/// per step.
	/// </summary>
	int iteration = 0;
	int iterationFormatString = 0;
	int leadIntegerCoefficent;
	int leadAlphaCoefficient;

	//Output of the iterative process
	/*Gx - a(0-3)
		Ax - in polynomial notation
		Ax / Gx = Qn rn(0-2) -> Remainder = Ax % Gx*/

	int messageCodewords = 0;
	/// <summary>
	/// Set with messageCodewords by DerriveErrorCorrectionInfo; together they size the polynomial
	/// arrays and decide how many bits the padding fills.
	/// </summary>
	int errorCorrectionCodewords = 0;

	//Create empty QR Array Data Object for simulation
	int[,] QRArray;
	/// <summary>
	/// QRArray is indexed [row, column] with row 0 at the bottom of the output. OriginalArray is a
	/// copy of the template made before placement, so ApplyMask can still tell which cells held -1
	/// after they became 0 or 1.
	/// </summary>
	int[,] OriginalArray;

	/// <summary>
	/// The cursor reset and template rebuild must come first, and DerriveErrorCorrectionInfo must
	/// run before GetEncodedData, because the counts it sets size every array and padding step
	/// there.
	/// </summary>
	public void PopulateQRFrame(string encodedData)
	{
		InitialiseVariables();

		InitialiseQRArray();

		testQRString = encodedData;

		//Derive Error Correction Information
		DerriveErrorCorrectionInfo(errorCorrectionLevel);

		//Data Placement

		updatecolumn = ColumnLimit;

		// GetEncodedData reloads the lookup tables and returns message bits, correction bits and
		// remainder zeros in placement order.
		dataBinary = GetEncodedData();
		binaryLength = dataBinary.Length;

		// Each NextModule call handles one cell; the loop ends only when a Move method sets
		// finished, so every cell of every strip is visited whatever the length of dataBinary.
		while (!finished)
		{
			NextModule();
		}

		// Masking follows placement because it inverts bits already placed; cells that were not -1
		// in the template are left alone.
		ApplyMask(tryMask);

		maskBits = DeriveMaskBits(tryMask);

		// Writes the fifteen format bits for errorCorrectionLevel and tryMask over the reserved -2
		// cells.
		PopulateVersionFormatString();

		return;
	}

	/// <summary>
	/// Fills the cursor cell if it is still open, then moves one step in the current direction.
	/// Fixed cells and format placeholders are passed without using a bit, so the bit stream flows
	/// around them.
	/// </summary>
	private void NextModule()
	{
		if (placingUp) //true while moving from left to right and up
		{
			if (IsModuleData(updaterow, updatecolumn)) //where there is a -1 - populate
			{
				SetModuleToSourceData();
				//update the databit counter
			}
			MoveUp();
		}
		else // false -->  while moving from left to right and down
		{
			if (IsModuleData(updaterow, updatecolumn)) //where there is a -1 - populate
			{
				SetModuleToSourceData();
				//update the databit counter
			}
			MoveDown();
		}
	}

	/// <summary>
	/// Returns the character at thisBit as 0 or 1; past the end it logs and returns -1, which
	/// SetModuleToSourceData writes as 1 because only 0 takes its first branch.
	/// </summary>
	private int GetBit(int thisBit)
	{
		if (thisBit >= binaryLength)
		{
			Debug.Log("Over the size of the binary string. Bit num = " + thisBit);
			return -1;
		}

		return int.Parse(dataBinary.Substring(thisBit, 1));
	}

	/// <summary>
	/// Converts the one-based cursor to zero-based array indices before writing, then moves on to
	/// the next bit.
	/// </summary>
	private void SetModuleToSourceData()
	{
		if (GetBit(currentBit) == 0)
		{
			QRArray[updaterow - 1, updatecolumn - 1] = 0;
		}
		else
		{
			QRArray[updaterow - 1, updatecolumn - 1] = 1;
		}
		currentBit++;
	}

	/// <summary>
	/// True only for cells still holding -1; fixed 0 and 1 cells, -2 placeholders and cells already
	/// filled all give false.
	/// </summary>
	private bool IsModuleData(int row, int col)
	{
		if (QRArray[row - 1, col - 1] == -1)
		{
			//this square is not yet populated
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Moves the cursor one step through an upward strip. Within a row the right column of the pair
	/// comes first, then the left, then the row rises and the cursor returns right: for columns 25
	/// and 24 the order is (1,25), (1,24), (2,25), (2,24) and on.
	/// </summary>
	private void MoveUp()
	{
		// Steps left from a right-hand column; from a left-hand column the else branch advances
		// the row and moves back right.
		if (updatecolumn % 2 == 1 && updatecolumn > avoidColumn //true for odd columns greater than avoidable number
		|| updatecolumn % 2 == 0 && updatecolumn <= avoidColumn)//true for even columns less than avoidable number, steps left
		{
			updatecolumn--;
			// Stepping left past column 1 ends placement.
			if (updatecolumn < 1)
			{
				finished = true;
			}
		}
		else
		{
			updaterow++;
			updatecolumn++;
			// Above the top row the strip turns downward; the column was just incremented back to
			// the right-hand one, so subtracting 2 gives the next pair's right-hand column, e.g.
			// 25 - 2 = 23.
			if (updaterow > RowLimit)
			{
				placingUp = false;
				updatecolumn = updatecolumn - 2;
				// Upward strips start at 25, 21, 17, 13, 9 and 4; after the (9, 8) strip, 9 - 2 =
				// 7 equals avoidColumn, so the next strip starts at 6 and pairs 6 with 5.
				if (updatecolumn == avoidColumn || updatecolumn + 1 == avoidColumn)
				{
					updatecolumn--;
				}
				if (updatecolumn < 1)
				{
					finished = true;
				}
				else
				{
					// The next strip starts at row 25 and moves down.
					updaterow = RowLimit;
				}
			}
		}
	}

	/// <summary>
	/// Same right-then-left order as MoveUp, but rows decrease and passing row 1 turns the strip
	/// upward. Downward strips start at 23, 19, 15, 11, 6 and 2, and subtracting 2 at the bottom
	/// gives 21, 17, 13, 9, 4 and 0, never avoidColumn.
	/// </summary>
	private void MoveDown()
	{
		if (updatecolumn % 2 == 1 && updatecolumn > avoidColumn //true for odd columns greater than avoidable number
			|| updatecolumn % 2 == 0 && updatecolumn <= avoidColumn)//true for even columns less than avoidable number, steps left
		{
			updatecolumn--;
			if (updatecolumn < 1)
			{
				finished = true;
			}
		}
		else
		{
			updaterow--;
			updatecolumn++;
			if (updaterow < 1)
			{
				placingUp = true;
				updatecolumn = updatecolumn - 2;
				// After the last strip (2, 1) reaches the bottom, 2 - 2 = 0 and placement
				// finishes.
				if (updatecolumn < 1)
				{
					finished = true;
				}
				else
				{
					updaterow = 1;
				}
			}
		}
	}

	/// <summary>
	/// Walks the grid in printed order, top row first, and flips each cell that was -1 in the
	/// template when the chosen mask condition holds. thisRow counts from the printed top, so array
	/// row 24 is thisRow 0; j counts columns from the left.
	/// </summary>
	private void ApplyMask(int maskNum)
	{
		for (int i = RowLimit - 1; i >= 0; i--)
		{
			for (int j = 0; j < ColumnLimit; j++)
			{
				int thisRow = (RowLimit - 1) - i;

				// Testing OriginalArray, not QRArray, keeps fixed and format cells unmasked,
				// because every data cell now holds 0 or 1.
				if (OriginalArray[i, j] == -1)
				{
					switch (maskNum)
					{
						// Example: array row 0 is thisRow 24, so its open cell in column 10 gives
						// 34, which is even, and flips.
						case 0:
							//FlipBit if (row + col) mod 2 = 0
							if ((thisRow + j) % 2 == 0)
							{
								FlipBit(i, j);
							}
							break;

						// Example: array row 24 is thisRow 0, which is even, so its open cells
						// flip; array row 23 (thisRow 1) keeps its cells.
						case 1:
							//FlipBit if Row % 2 = 0
							if (thisRow % 2 == 0)
							{
								FlipBit(i, j);
							}
							break;

						case 2:
							//FlipBit if Column % 3 = 0
							if (j % 3 == 0)
							{
								FlipBit(i, j);
							}
							break;

						case 3:
							//FlipBit if (Row + Column) % 3 = 0
							if ((thisRow + j) % 3 == 0)
							{
								FlipBit(i, j);
							}
							break;

						// Integer division supplies the floors: thisRow 5, column 7 gives 2 + 2 =
						// 4, which is even, so the cell flips.
						case 4:
							//FlipBit if (Floor.(Row / 2) + floor.(Column / 3)) mod 2 == 0
							if ((thisRow / 2 + j / 3) % 2 == 0)
							{
								FlipBit(i, j);
							}
							break;

						// Example: thisRow 3 and column 4 give product 12, and 12 % 2 + 12 % 3 =
						// 0, so it flips; product 9 gives 1 + 0 and does not.
						case 5:
							//FlipBit if ((Row X Column) % 2) + ((Row X Column) % 3) == 0
							if ((thisRow * j) % 2 + (thisRow * j) % 3 == 0)
							{
								FlipBit(i, j);
							}
							break;

						// Example: product 6 gives 0 + 0 and flips; product 4 gives 0 + 1 = 1,
						// odd, and does not.
						case 6:
							// FlipBit if ((Row X Column) % 2) + ((Row X Column) % 3) mod 2 == 0
							if (((thisRow * j) % 2 + (thisRow * j) % 3) % 2 == 0)
							{
								FlipBit(i, j);
							}
							break;

						case 7:
							// FlipBit if ((Row + Column) % 2) + ((Row X Column) % 3) mod 2 == 0
							if (((thisRow + j) % 2 + (thisRow * j) % 3) % 2 == 0)
							{
								FlipBit(i, j);
							}
							break;

						// Any mask number outside 0 to 7 leaves the grid unmasked.
						default:
							//No Mask
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Inverts a 0 or 1 and leaves any other value, such as -1 or -2, as it is; indices are
	/// zero-based, unlike WriteToQRArray.
	/// </summary>
	private void FlipBit(int row, int col)
	{
		if (QRArray[row, col] == 0)
		{
			QRArray[row, col] = 1;
		}
		else if (QRArray[row, col] == 1)
		{
			QRArray[row, col] = 0;
		}
		return;
	}

	/// <summary>
	/// Rebuilt on every GetEncodedData call: digits, then uppercase letters, then space and eight
	/// symbols, 45 entries in all.
	/// </summary>
	private void LoadAlphanumericTable()
	{
		alphanumericIndex = new string[alphanumericSize];
		alphanumericIntegerResult = new int[alphanumericSize];

		alphanumericIndex[0] = "0";
		alphanumericIntegerResult[0] = 0;

		alphanumericIndex[1] = "1";
		alphanumericIntegerResult[1] = 1;

		alphanumericIndex[2] = "2";
		alphanumericIntegerResult[2] = 2;

		alphanumericIndex[3] = "3";
		alphanumericIntegerResult[3] = 3;

		alphanumericIndex[4] = "4";
		alphanumericIntegerResult[4] = 4;

		alphanumericIndex[5] = "5";
		alphanumericIntegerResult[5] = 5;

		alphanumericIndex[6] = "6";
		alphanumericIntegerResult[6] = 6;

		alphanumericIndex[7] = "7";
		alphanumericIntegerResult[7] = 7;

		alphanumericIndex[8] = "8";
		alphanumericIntegerResult[8] = 8;

		alphanumericIndex[9] = "9";
		alphanumericIntegerResult[9] = 9;

		alphanumericIndex[10] = "A";
		alphanumericIntegerResult[10] = 10;

		alphanumericIndex[11] = "B";
		alphanumericIntegerResult[11] = 11;

		alphanumericIndex[12] = "C";
		alphanumericIntegerResult[12] = 12;

		alphanumericIndex[13] = "D";
		alphanumericIntegerResult[13] = 13;

		alphanumericIndex[14] = "E";
		alphanumericIntegerResult[14] = 14;

		alphanumericIndex[15] = "F";
		alphanumericIntegerResult[15] = 15;

		alphanumericIndex[16] = "G";
		alphanumericIntegerResult[16] = 16;

		alphanumericIndex[17] = "H";
		alphanumericIntegerResult[17] = 17;

		alphanumericIndex[18] = "I";
		alphanumericIntegerResult[18] = 18;

		alphanumericIndex[19] = "J";
		alphanumericIntegerResult[19] = 19;

		alphanumericIndex[20] = "K";
		alphanumericIntegerResult[20] = 20;

		alphanumericIndex[21] = "L";
		alphanumericIntegerResult[21] = 21;

		alphanumericIndex[22] = "M";
		alphanumericIntegerResult[22] = 22;

		alphanumericIndex[23] = "N";
		alphanumericIntegerResult[23] = 23;

		alphanumericIndex[24] = "O";
		alphanumericIntegerResult[24] = 24;

		alphanumericIndex[25] = "P";
		alphanumericIntegerResult[25] = 25;

		alphanumericIndex[26] = "Q";
		alphanumericIntegerResult[26] = 26;

		alphanumericIndex[27] = "R";
		alphanumericIntegerResult[27] = 27;

		alphanumericIndex[28] = "S";
		alphanumericIntegerResult[28] = 28;

		alphanumericIndex[29] = "T";
		alphanumericIntegerResult[29] = 29;

		alphanumericIndex[30] = "U";
		alphanumericIntegerResult[30] = 30;

		alphanumericIndex[31] = "V";
		alphanumericIntegerResult[31] = 31;

		alphanumericIndex[32] = "W";
		alphanumericIntegerResult[32] = 32;

		alphanumericIndex[33] = "X";
		alphanumericIntegerResult[33] = 33;

		alphanumericIndex[34] = "Y";
		alphanumericIntegerResult[34] = 34;

		alphanumericIndex[35] = "Z";
		alphanumericIntegerResult[35] = 35;

		alphanumericIndex[36] = " ";
		alphanumericIntegerResult[36] = 36;

		alphanumericIndex[37] = "$";
		alphanumericIntegerResult[37] = 37;

		alphanumericIndex[38] = "%";
		alphanumericIntegerResult[38] = 38;

		alphanumericIndex[39] = "*";
		alphanumericIntegerResult[39] = 39;

		alphanumericIndex[40] = "+";
		alphanumericIntegerResult[40] = 40;

		alphanumericIndex[41] = "-";
		alphanumericIntegerResult[41] = 41;

		alphanumericIndex[42] = ".";
		alphanumericIntegerResult[42] = 42;

		alphanumericIndex[43] = "/";
		alphanumericIntegerResult[43] = 43;

		alphanumericIndex[44] = ":";
		alphanumericIntegerResult[44] = 44;
	}

	/// <summary>
	/// Rebuilt on every GetEncodedData call, eight masks per level in L, M, Q, H order; each
	/// fifteen-character entry is written into the grid by PopulateVersionFormatString.
	/// </summary>
	private void LoadFormatStringTable()
	{
		formatStringIndex = new string[FormatStringTableSize];
		formatStringResult = new string[FormatStringTableSize];

		formatStringIndex[0] = "L0";
		formatStringResult[0] = "111011111000100";

		formatStringIndex[1] = "L1";
		formatStringResult[1] = "111001011110011";

		formatStringIndex[2] = "L2";
		formatStringResult[2] = "111110110101010";

		formatStringIndex[3] = "L3";
		formatStringResult[3] = "111100010011101";

		formatStringIndex[4] = "L4";
		formatStringResult[4] = "110011000101111";

		formatStringIndex[5] = "L5";
		formatStringResult[5] = "110001100011000";

		formatStringIndex[6] = "L6";
		formatStringResult[6] = "110110001000001";

		formatStringIndex[7] = "L7";
		formatStringResult[7] = "110100101110110";

		formatStringIndex[8] = "M0";
		formatStringResult[8] = "101010000010010";

		formatStringIndex[9] = "M1";
		formatStringResult[9] = "101000100100101";

		formatStringIndex[10] = "M2";
		formatStringResult[10] = "101111001111100";

		formatStringIndex[11] = "M3";
		formatStringResult[11] = "101101101001011";

		formatStringIndex[12] = "M4";
		formatStringResult[12] = "100010111111001";

		formatStringIndex[13] = "M5";
		formatStringResult[13] = "100000011001110";

		formatStringIndex[14] = "M6";
		formatStringResult[14] = "100111110010111";

		formatStringIndex[15] = "M7";
		formatStringResult[15] = "100101010100000";

		formatStringIndex[16] = "Q0";
		formatStringResult[16] = "011010101011111";

		formatStringIndex[17] = "Q1";
		formatStringResult[17] = "011000001101000";

		formatStringIndex[18] = "Q2";
		formatStringResult[18] = "011111100110001";

		formatStringIndex[19] = "Q3";
		formatStringResult[19] = "011101000000110";

		formatStringIndex[20] = "Q4";
		formatStringResult[20] = "010010010110100";

		formatStringIndex[21] = "Q5";
		formatStringResult[21] = "010000110000011";

		formatStringIndex[22] = "Q6";
		formatStringResult[22] = "010111011011010";

		formatStringIndex[23] = "Q7";
		formatStringResult[23] = "010101111101101";

		formatStringIndex[24] = "H0";
		formatStringResult[24] = "001011010001001";

		formatStringIndex[25] = "H1";
		formatStringResult[25] = "001001110111110";

		formatStringIndex[26] = "H2";
		formatStringResult[26] = "001110011100111";

		formatStringIndex[27] = "H3";
		formatStringResult[27] = "001100111010000";

		formatStringIndex[28] = "H4";
		formatStringResult[28] = "000011101100010";

		formatStringIndex[29] = "H5";
		formatStringResult[29] = "000001001010101";

		formatStringIndex[30] = "H6";
		formatStringResult[30] = "000110100001100";

		formatStringIndex[31] = "H7";
		formatStringResult[31] = "000100000111011";
	}

	/// <summary>
	/// Fills all 256 entries on each call; DerriveCompoundAlphaCoefficient only reaches indices 0
	/// to 254 because it reduces modulo 255.
	/// </summary>
	private void LoadAntilogLookup()
	{
		antilogValue = new int[256];

		antilogValue[0] = 1;
		antilogValue[1] = 2;
		antilogValue[2] = 4;
		antilogValue[3] = 8;
		antilogValue[4] = 16;
		antilogValue[5] = 32;
		antilogValue[6] = 64;
		antilogValue[7] = 128;
		antilogValue[8] = 29;
		antilogValue[9] = 58;
		antilogValue[10] = 116;
		antilogValue[11] = 232;
		antilogValue[12] = 205;
		antilogValue[13] = 135;
		antilogValue[14] = 19;
		antilogValue[15] = 38;
		antilogValue[16] = 76;
		antilogValue[17] = 152;
		antilogValue[18] = 45;
		antilogValue[19] = 90;
		antilogValue[20] = 180;
		antilogValue[21] = 117;
		antilogValue[22] = 234;
		antilogValue[23] = 201;
		antilogValue[24] = 143;
		antilogValue[25] = 3;
		antilogValue[26] = 6;
		antilogValue[27] = 12;
		antilogValue[28] = 24;
		antilogValue[29] = 48;
		antilogValue[30] = 96;
		antilogValue[31] = 192;
		antilogValue[32] = 157;
		antilogValue[33] = 39;
		antilogValue[34] = 78;
		antilogValue[35] = 156;
		antilogValue[36] = 37;
		antilogValue[37] = 74;
		antilogValue[38] = 148;
		antilogValue[39] = 53;
		antilogValue[40] = 106;
		antilogValue[41] = 212;
		antilogValue[42] = 181;
		antilogValue[43] = 119;
		antilogValue[44] = 238;
		antilogValue[45] = 193;
		antilogValue[46] = 159;
		antilogValue[47] = 35;
		antilogValue[48] = 70;
		antilogValue[49] = 140;
		antilogValue[50] = 5;
		antilogValue[51] = 10;
		antilogValue[52] = 20;
		antilogValue[53] = 40;
		antilogValue[54] = 80;
		antilogValue[55] = 160;
		antilogValue[56] = 93;
		antilogValue[57] = 186;
		antilogValue[58] = 105;
		antilogValue[59] = 210;
		antilogValue[60] = 185;
		antilogValue[61] = 111;
		antilogValue[62] = 222;
		antilogValue[63] = 161;
		antilogValue[64] = 95;
		antilogValue[65] = 190;
		antilogValue[66] = 97;
		antilogValue[67] = 194;
		antilogValue[68] = 153;
		antilogValue[69] = 47;
		antilogValue[70] = 94;
		antilogValue[71] = 188;
		antilogValue[72] = 101;
		antilogValue[73] = 202;
		antilogValue[74] = 137;
		antilogValue[75] = 15;
		antilogValue[76] = 30;
		antilogValue[77] = 60;
		antilogValue[78] = 120;
		antilogValue[79] = 240;
		antilogValue[80] = 253;
		antilogValue[81] = 231;
		antilogValue[82] = 211;
		antilogValue[83] = 187;
		antilogValue[84] = 107;
		antilogValue[85] = 214;
		antilogValue[86] = 177;
		antilogValue[87] = 127;
		antilogValue[88] = 254;
		antilogValue[89] = 225;
		antilogValue[90] = 223;
		antilogValue[91] = 163;
		antilogValue[92] = 91;
		antilogValue[93] = 182;
		antilogValue[94] = 113;
		antilogValue[95] = 226;
		antilogValue[96] = 217;
		antilogValue[97] = 175;
		antilogValue[98] = 67;
		antilogValue[99] = 134;
		antilogValue[100] = 17;
		antilogValue[101] = 34;
		antilogValue[102] = 68;
		antilogValue[103] = 136;
		antilogValue[104] = 13;
		antilogValue[105] = 26;
		antilogValue[106] = 52;
		antilogValue[107] = 104;
		antilogValue[108] = 208;
		antilogValue[109] = 189;
		antilogValue[110] = 103;
		antilogValue[111] = 206;
		antilogValue[112] = 129;
		antilogValue[113] = 31;
		antilogValue[114] = 62;
		antilogValue[115] = 124;
		antilogValue[116] = 248;
		antilogValue[117] = 237;
		antilogValue[118] = 199;
		antilogValue[119] = 147;
		antilogValue[120] = 59;
		antilogValue[121] = 118;
		antilogValue[122] = 236;
		antilogValue[123] = 197;
		antilogValue[124] = 151;
		antilogValue[125] = 51;
		antilogValue[126] = 102;
		antilogValue[127] = 204;
		antilogValue[128] = 133;
		antilogValue[129] = 23;
		antilogValue[130] = 46;
		antilogValue[131] = 92;
		antilogValue[132] = 184;
		antilogValue[133] = 109;
		antilogValue[134] = 218;
		antilogValue[135] = 169;
		antilogValue[136] = 79;
		antilogValue[137] = 158;
		antilogValue[138] = 33;
		antilogValue[139] = 66;
		antilogValue[140] = 132;
		antilogValue[141] = 21;
		antilogValue[142] = 42;
		antilogValue[143] = 84;
		antilogValue[144] = 168;
		antilogValue[145] = 77;
		antilogValue[146] = 154;
		antilogValue[147] = 41;
		antilogValue[148] = 82;
		antilogValue[149] = 164;
		antilogValue[150] = 85;
		antilogValue[151] = 170;
		antilogValue[152] = 73;
		antilogValue[153] = 146;
		antilogValue[154] = 57;
		antilogValue[155] = 114;
		antilogValue[156] = 228;
		antilogValue[157] = 213;
		antilogValue[158] = 183;
		antilogValue[159] = 115;
		antilogValue[160] = 230;
		antilogValue[161] = 209;
		antilogValue[162] = 191;
		antilogValue[163] = 99;
		antilogValue[164] = 198;
		antilogValue[165] = 145;
		antilogValue[166] = 63;
		antilogValue[167] = 126;
		antilogValue[168] = 252;
		antilogValue[169] = 229;
		antilogValue[170] = 215;
		antilogValue[171] = 179;
		antilogValue[172] = 123;
		antilogValue[173] = 246;
		antilogValue[174] = 241;
		antilogValue[175] = 255;
		antilogValue[176] = 227;
		antilogValue[177] = 219;
		antilogValue[178] = 171;
		antilogValue[179] = 75;
		antilogValue[180] = 150;
		antilogValue[181] = 49;
		antilogValue[182] = 98;
		antilogValue[183] = 196;
		antilogValue[184] = 149;
		antilogValue[185] = 55;
		antilogValue[186] = 110;
		antilogValue[187] = 220;
		antilogValue[188] = 165;
		antilogValue[189] = 87;
		antilogValue[190] = 174;
		antilogValue[191] = 65;
		antilogValue[192] = 130;
		antilogValue[193] = 25;
		antilogValue[194] = 50;
		antilogValue[195] = 100;
		antilogValue[196] = 200;
		antilogValue[197] = 141;
		antilogValue[198] = 7;
		antilogValue[199] = 14;
		antilogValue[200] = 28;
		antilogValue[201] = 56;
		antilogValue[202] = 112;
		antilogValue[203] = 224;
		antilogValue[204] = 221;
		antilogValue[205] = 167;
		antilogValue[206] = 83;
		antilogValue[207] = 166;
		antilogValue[208] = 81;
		antilogValue[209] = 162;
		antilogValue[210] = 89;
		antilogValue[211] = 178;
		antilogValue[212] = 121;
		antilogValue[213] = 242;
		antilogValue[214] = 249;
		antilogValue[215] = 239;
		antilogValue[216] = 195;
		antilogValue[217] = 155;
		antilogValue[218] = 43;
		antilogValue[219] = 86;
		antilogValue[220] = 172;
		antilogValue[221] = 69;
		antilogValue[222] = 138;
		antilogValue[223] = 9;
		antilogValue[224] = 18;
		antilogValue[225] = 36;
		antilogValue[226] = 72;
		antilogValue[227] = 144;
		antilogValue[228] = 61;
		antilogValue[229] = 122;
		antilogValue[230] = 244;
		antilogValue[231] = 245;
		antilogValue[232] = 247;
		antilogValue[233] = 243;
		antilogValue[234] = 251;
		antilogValue[235] = 235;
		antilogValue[236] = 203;
		antilogValue[237] = 139;
		antilogValue[238] = 11;
		antilogValue[239] = 22;
		antilogValue[240] = 44;
		antilogValue[241] = 88;
		antilogValue[242] = 176;
		antilogValue[243] = 125;
		antilogValue[244] = 250;
		antilogValue[245] = 233;
		antilogValue[246] = 207;
		antilogValue[247] = 131;
		antilogValue[248] = 27;
		antilogValue[249] = 54;
		antilogValue[250] = 108;
		antilogValue[251] = 216;
		antilogValue[252] = 173;
		antilogValue[253] = 71;
		antilogValue[254] = 142;
		antilogValue[255] = 1;
	}

	/// <summary>
	/// Linear, case-sensitive search for a one-character string: "Z" gives 35 and "z" gives -1.
	/// </summary>
	private int TranslateAlphanumericToInteger(string tryString)
	{
		for (int i = 0; i < alphanumericSize; i++)
		{
			if (alphanumericIndex[i] == tryString)
			{
				return alphanumericIntegerResult[i];
			}
		}
		return -1;
	}

	/// <summary>
	/// Linear search by key; an unknown key logs and returns null, and PopulateVersionFormatModule
	/// would then throw NullReferenceException at its Substring call.
	/// </summary>
	private string LookUpFormatString(string tryString)
	{
		for (int i = 0; i < FormatStringTableSize; i++)
		{
			if (formatStringIndex[i] == tryString)
			{
				return formatStringResult[i];
			}
		}
		Debug.Log("LookUpFormatString: Cant find Index: "+tryString);
		return null;
	}

	/// <summary>
	/// Reads eight characters starting at bytePosition * 8 as a byte, most significant bit first:
	/// "01000001" gives 64 + 1 = 65. The string must be at least (bytePosition + 1) * 8 long or
	/// Substring throws.
	/// </summary>
	private int TranslateBinaryStringToIntegerByte(string tryString, int bytePosition)
	{
		string thisByteString = tryString.Substring(bytePosition * 8, 8);

		int thisInteger = 0;
		for (int i = 0; i < 8; i++)
		{
			int thisBit = int.Parse(thisByteString.Substring(i, 1));
			thisInteger = thisInteger + ((int)Mathf.Pow(2, (7 - i)) * thisBit);
		}
		return thisInteger;
	}

	/// <summary>
	/// Builds a fixed-width binary string, most significant bit first, by subtracting each power of
	/// two that still fits: 5 at width 9 gives "000000101". Negative input never passes the test
	/// and gives all zeros; 2^stringLength or more always passes and gives all ones, e.g. 600 at
	/// width 9 gives "111111111".
	/// </summary>
	private string IntToBinaryString(int inputInt, int stringLength)
	{
		// Concatenating onto null acts as concatenating onto an empty string; with stringLength 0
		// the null itself is returned.
		string returnString = null;
		int intThisRun = inputInt;

		for (int i = stringLength - 1; i >= 0; i--)
		{
			if (intThisRun >= (int)Mathf.Pow(2, i))
			{
				returnString = returnString + "1";
				intThisRun = intThisRun - (int)Mathf.Pow(2, i);
			}
			else
			{
				returnString = returnString + "0";
			}
		}
		return returnString;
	}

	/// <summary>
	/// Packs characters in pairs as 45 * first + second in 11 bits and a leftover final character
	/// in 6 bits. Example: "HE" gives 45 * 17 + 14 = 779 = "01100001011", and "HEL" adds "010101"
	/// for L = 21. A character not in the table adds -1 to the sum, and a negative pair value comes
	/// out as all zeros.
	/// </summary>
	private string TextToBinaryString(string inputText)
	{
		string ReturnString = "";
		int pairsOfCharsCount = inputText.Length / 2;
		for (int i = 0; i < pairsOfCharsCount; i++)
		{
			string thisLetter = inputText.Substring(i * 2, 1);
			string nextLetter = inputText.Substring((i * 2) + 1, 1);

			int thisInt = (alphanumericSize * TranslateAlphanumericToInteger(thisLetter)) + TranslateAlphanumericToInteger(nextLetter);
			ReturnString = ReturnString + IntToBinaryString(thisInt, 11);
		}
		// True only for odd lengths.
		if (pairsOfCharsCount * 2 < inputText.Length)
		{
			string finalLetter = inputText.Substring(inputText.Length - 1, 1);
			int finalInt = TranslateAlphanumericToInteger(finalLetter);
			ReturnString = ReturnString + IntToBinaryString(finalInt, 6);
		}
		return ReturnString;
	}

	/// <summary>
	/// Returns up to four zeros, never more than the bits left before totalCodewordBits; when the
	/// data already fills or passes that length it returns null, which adds nothing when
	/// concatenated.
	/// </summary>
	private string DeriveTerminator(string inputEncodedData)
	{
		int lengthRemaining = totalCodewordBits - inputEncodedData.Length;
		if (lengthRemaining >= 4)
		{
			return "0000";
		}
		else if (lengthRemaining == 3)
		{
			return "000";
		}
		else if (lengthRemaining == 2)
		{
			return "00";
		}
		else if (lengthRemaining == 1)
		{
			return "0";
		}
		return null;
	}

	/// <summary>
	/// Adds zeros until the combined length is a multiple of 8: 45 bits get "000" to reach 48, and
	/// an aligned string gets an empty result.
	/// </summary>
	private string DeriveMod8Padding(string inputEncodedData)
	{
		string ReturnString = "";
		while ((ReturnString.Length + inputEncodedData.Length) % 8 > 0)
		{
			ReturnString = ReturnString + "0";
		}
		return ReturnString;
	}

	/// <summary>
	/// Fills the remaining whole bytes with pad bytes. At level L with 48 bits, (272 - 48) / 8 = 28
	/// bytes, which 14 padWord copies fill; 27 bytes would take 13 padWords and one padByte. The
	/// count is recomputed after each append, so the loop stops exactly at totalCodewordBits.
	/// </summary>
	private string DeriveBytePadding(string inputEncodedData)
	{
		string ReturnString = "";
		// Input must already be byte aligned; otherwise this logs and adds nothing. Data longer
		// than totalCodewordBits gives a remainder of zero or below, since C# % keeps the sign,
		// and a negative byte count, so the loop adds nothing.
		if ((totalCodewordBits - inputEncodedData.Length) % 8 > 0)
		{
			Debug.Log("Something is wrong with the padding)");
			return "";
		}
		int remainingBytes = (totalCodewordBits - (inputEncodedData.Length + ReturnString.Length)) / 8;

		while (remainingBytes > 0)
		{
			if (remainingBytes >= 2)
			{
				ReturnString = ReturnString + padWord;
			}
			else
			{
				ReturnString = ReturnString + padByte;
			}
			remainingBytes = (totalCodewordBits - (inputEncodedData.Length + ReturnString.Length)) / 8;
		}
		return ReturnString;
	}

	/// <summary>
	/// The array is sized from the current errorCorrectionCodewords, so DerriveErrorCorrectionInfo
	/// must have run with the same level; each case fills exactly that count plus one entries, and
	/// an unknown level leaves all entries 0.
	/// </summary>
	private void CreateGeneratorCoefficients(string errorCorrectionLevel)
	{
		codewordCoefficients = new int[errorCorrectionCodewords + 1];
		switch (errorCorrectionLevel)
		{
			case errorCorrectionLow:
				{
					codewordCoefficients[0] = 0;
					codewordCoefficients[1] = 251;
					codewordCoefficients[2] = 67;
					codewordCoefficients[3] = 46;
					codewordCoefficients[4] = 61;
					codewordCoefficients[5] = 118;
					codewordCoefficients[6] = 70;
					codewordCoefficients[7] = 64;
					codewordCoefficients[8] = 94;
					codewordCoefficients[9] = 32;
					codewordCoefficients[10] = 45;
				}
				break;
			case errorCorrectionMed:
				{
					codewordCoefficients[0] = 0;
					codewordCoefficients[1] = 120;
					codewordCoefficients[2] = 104;
					codewordCoefficients[3] = 107;
					codewordCoefficients[4] = 109;
					codewordCoefficients[5] = 102;
					codewordCoefficients[6] = 161;
					codewordCoefficients[7] = 76;
					codewordCoefficients[8] = 3;
					codewordCoefficients[9] = 91;
					codewordCoefficients[10] = 191;
					codewordCoefficients[11] = 147;
					codewordCoefficients[12] = 169;
					codewordCoefficients[13] = 182;
					codewordCoefficients[14] = 194;
					codewordCoefficients[15] = 225;
					codewordCoefficients[16] = 120;
				}
				break;
			case errorCorrectionQua:
				{
					codewordCoefficients[0] = 0;
					codewordCoefficients[1] = 210;
					codewordCoefficients[2] = 171;
					codewordCoefficients[3] = 247;
					codewordCoefficients[4] = 242;
					codewordCoefficients[5] = 93;
					codewordCoefficients[6] = 230;
					codewordCoefficients[7] = 14;
					codewordCoefficients[8] = 109;
					codewordCoefficients[9] = 221;
					codewordCoefficients[10] = 53;
					codewordCoefficients[11] = 200;
					codewordCoefficients[12] = 74;
					codewordCoefficients[13] = 8;
					codewordCoefficients[14] = 172;
					codewordCoefficients[15] = 98;
					codewordCoefficients[16] = 80;
					codewordCoefficients[17] = 219;
					codewordCoefficients[18] = 134;
					codewordCoefficients[19] = 160;
					codewordCoefficients[20] = 105;
					codewordCoefficients[21] = 165;
					codewordCoefficients[22] = 231;
				}
				break;
			case errorCorrectionHig:
				{
					codewordCoefficients[0] = 0;
					codewordCoefficients[1] = 168;
					codewordCoefficients[2] = 223;
					codewordCoefficients[3] = 200;
					codewordCoefficients[4] = 104;
					codewordCoefficients[5] = 224;
					codewordCoefficients[6] = 234;
					codewordCoefficients[7] = 108;
					codewordCoefficients[8] = 180;
					codewordCoefficients[9] = 110;
					codewordCoefficients[10] = 190;
					codewordCoefficients[11] = 195;
					codewordCoefficients[12] = 147;
					codewordCoefficients[13] = 205;
					codewordCoefficients[14] = 27;
					codewordCoefficients[15] = 232;
					codewordCoefficients[16] = 201;
					codewordCoefficients[17] = 21;
					codewordCoefficients[18] = 43;
					codewordCoefficients[19] = 245;
					codewordCoefficients[20] = 87;
					codewordCoefficients[21] = 42;
					codewordCoefficients[22] = 195;
					codewordCoefficients[23] = 212;
					codewordCoefficients[24] = 119;
					codewordCoefficients[25] = 242;
					codewordCoefficients[26] = 37;
					codewordCoefficients[27] = 9;
					codewordCoefficients[28] = 123;
				}
				break;
			default:
				{
				}
				break;
		}
	}

	/// <summary>
	/// Exponent of x for the message coefficient at a position: at level L, position 0 gives 33 +
	/// 10 = 43 and position 33 gives 10.
	/// </summary>
	private int DerriveMessageExponent(int position)
	{
		return (messageCodewords - 1 - position) + errorCorrectionCodewords;
	}

	/// <summary>
	/// Gives the same value as DerriveMessageExponent for every position, since (m - p) + e - 1
	/// equals (m - 1 - p) + e; position 0 at level L gives 43.
	/// </summary>
	private int DerriveGeneratorExponent(int position)
	{
		return (messageCodewords - position) + errorCorrectionCodewords - 1;
	}

	/// <summary>
	/// Reverse antilog by linear search, returning the first matching index, so 1 gives 0 rather
	/// than 255. Values with no entry, including 0, also return 0, the same answer as 1, which is
	/// why Iteration tests for a zero lead term itself.
	/// </summary>
	private int DerriveAlphaExponent(int integerExponent)
	{
		for (int i = 0; i < 256; i++)
		{
			if (antilogValue[i] == integerExponent)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Multiplies a generator term by the lead term by adding alpha exponents modulo 255: 251 + 10
	/// = 261 gives 6, whose antilog is 64.
	/// </summary>
	private int DerriveCompoundAlphaCoefficient(int position, int offset)
	{
		return (codewordCoefficients[position] + offset) % 255;
	}

	/// <summary>
	/// Index must be 0 to 255; callers pass values already reduced modulo 255.
	/// </summary>
	private int LookupAntilog(int index)
	{
		return antilogValue[index];
	}

	/// <summary>
	/// Past the last generator term the scaled generator counts as 0, so the XOR leaves those
	/// dividend terms unchanged; position errorCorrectionCodewords is still inside, since the array
	/// has one extra entry.
	/// </summary>
	private int DerriveGeneratorCoefficientOverMessage(int position)
	{
		if (position > errorCorrectionCodewords)
		{
			return 0;
		}
		return StepaPolynomial[position];
	}

	/// <summary>
	/// Field addition and subtraction are both XOR, e.g. 32 ^ 64 = 96.
	/// </summary>
	private int XORStepaPolynomial(int position)
	{
		return WIPPolynomial[position] ^ DerriveGeneratorCoefficientOverMessage(position);
	}

	/// <summary>
	/// One long-division step: scale the generator so its lead equals WIPPolynomial[0], XOR it in
	/// to clear that lead term, then shift left by one. First call at level L: length 34 - 0 = 34,
	/// positions 0 to 10 meet generator terms and 11 to 33 meet 0, then positions 1 to 33 move down
	/// to 0 to 32 and position 33 becomes 0.
	/// </summary>
	private void Iteration()
	{
		// The working length shrinks by one per step but never below errorCorrectionCodewords + 1,
		// so the whole generator always fits; at level H it stays 29 from the start, since 16
		// message codewords are fewer.
		int thisArrayLength = (messageCodewords - iteration);

		if (thisArrayLength < (errorCorrectionCodewords + 1))
		{
			thisArrayLength = errorCorrectionCodewords + 1;
		}

		// The lead term's integer value is converted to an exponent so it can be applied to the
		// generator by adding exponents. A zero lead term has no exponent and scales it to zero.
		leadIntegerCoefficent = WIPPolynomial[0];

		leadAlphaCoefficient = DerriveAlphaExponent(leadIntegerCoefficent);

		//Loop through generator polynomial
		for (int i = 0; i < errorCorrectionCodewords + 1; i++)
		{
			// Computed even for a zero lead term, but the result is then discarded.
			int tempAlpha = DerriveCompoundAlphaCoefficient(i, leadAlphaCoefficient);
			if (leadIntegerCoefficent == 0)
			{
				StepaPolynomial[i] = 0;
			}
			else
			{
				StepaPolynomial[i] = LookupAntilog(tempAlpha);
			}
		}

		//XOR the Stepa Polynomial with the Message Polynomial in terms of the integer after lead coefficients are applied to the stepa polynomial
		//zero pad so it is the same length as the message polynomial
		XORPolynomial = new int[thisArrayLength + 1];

		//Loop through StepaPolynomial
		for (int i = 0; i < thisArrayLength; i++)
		{
			XORPolynomial[i] = XORStepaPolynomial(i);
		}

		// Advanced before the copy; it only sizes the next step.
		iteration++;

		//Copy the XORPolynomial into the WIPPolynomial at x^n position, removing lead coefficient each time
		WIPPolynomial = new int[thisArrayLength + 1];
		// The slot freed by the shift is set to 0, so once the length stops shrinking each step
		// brings in one zero term.
		for (int i = 0; i < thisArrayLength; i++)
		{
			if (i == (thisArrayLength - 1))
			{
				WIPPolynomial[i] = 0;
			}
			else
			{
				WIPPolynomial[i] = XORPolynomial[i + 1];
			}
		}
	}

	/// <summary>
	/// Needs testQRString and the counts from DerriveErrorCorrectionInfo already set, as
	/// PopulateQRFrame arranges. Tables and generator load first; terminator, byte alignment and
	/// pad bytes must all be added before the string is cut into message bytes.
	/// </summary>
	public string GetEncodedData()
	{
		LoadAlphanumericTable();
		LoadAntilogLookup();
		LoadFormatStringTable();

		CreateGeneratorCoefficients(errorCorrectionLevel);
		// Sized after CreateGeneratorCoefficients so it matches the generator length.
		StepaPolynomial = new int[errorCorrectionCodewords + 1];

		messagePolynomial = new int[messageCodewords + 1];
		iteration = 0;
		int stringLength = testQRString.Length;
		characterCountIndicator = IntToBinaryString(stringLength, CharacterCountIndicatorSize);
		// Example: "HELLO" gives 4 + 9 + 11 + 11 + 6 = 41 bits here.
		encodedData = modeIndicator + characterCountIndicator + TextToBinaryString(testQRString);

		//Add terminator if needed
		terminator = DeriveTerminator(encodedData);
		// For "HELLO" at level L, 272 - 41 leaves room for all four terminator bits, giving 45.
		encodedData = encodedData + terminator;

		//Add pad to byte length
		mod8Padding = DeriveMod8Padding(encodedData);
		// 45 bits get three zeros to reach 48.
		encodedData = encodedData + mod8Padding;

		//Add bytes to required length
		bytePadding = DeriveBytePadding(encodedData);
		// 48 bits get 28 pad bytes, reaching 272 bits at level L.
		encodedData = encodedData + bytePadding;

		// Holds both the message and a full generator: 1 + 34 = 35 entries at level L and 1 + 29 =
		// 30 at level H, where entries 16 to 29 start as 0.
		WIPPolynomial = new int[1 + Mathf.Max(messageCodewords, errorCorrectionCodewords + 1) - iteration];

		//deconstruct the encoded data, evaluate each byte as an integer and write that to the messagePolynomial
		for (int i = 0; i < messageCodewords; i++)
		{
			// Message bytes become coefficients, highest degree first; the padded string must
			// reach messageCodewords * 8 bits or Substring throws.
			messagePolynomial[i] = TranslateBinaryStringToIntegerByte(encodedData, i);
			WIPPolynomial[i] = messagePolynomial[i];
		}

		// One division step for each message codeword.
		for (int i = 0; i < messageCodewords; i++)
		{
			Iteration();
		}

		// The first errorCorrectionCodewords remainder entries follow the message as 8-bit
		// codewords.
		for (int i = 0; i < errorCorrectionCodewords; i++)
		{
			encodedData = encodedData + IntToBinaryString(WIPPolynomial[i], 8);
		}

		encodedData = encodedData + remainderZeros;

		return encodedData;
	}

	/// <summary>
	/// Maps the level letter to codeword counts and its two-bit code, then sets totalCodewordBits;
	/// an unmatched letter keeps whatever counts were set before.
	/// </summary>
	private void DerriveErrorCorrectionInfo(string errorCorrectionLevel)
	{
		switch (errorCorrectionLevel)
		{
			case errorCorrectionLow:
				{
					messageCodewords = messageCodewordsL;
					errorCorrectionCodewords = errorCorrectionCodewordsL;
					errorCorrectionBits = "01";
				}
				break;
			case errorCorrectionMed:
				{
					messageCodewords = messageCodewordsM;
					errorCorrectionCodewords = errorCorrectionCodewordsM;
					errorCorrectionBits = "00";
				}
				break;
			case errorCorrectionQua:
				{
					messageCodewords = messageCodewordsQ;
					errorCorrectionCodewords = errorCorrectionCodewordsQ;
					errorCorrectionBits = "11";
				}
				break;
			case errorCorrectionHig:
				{
					messageCodewords = messageCodewordsH;
					errorCorrectionCodewords = errorCorrectionCodewordsH;
					errorCorrectionBits = "10";
				}
				break;
			default:
				{
				}
				break;
		}
		totalCodewordBits = messageCodewords * 8;
	}

	/// <summary>
	/// Mask number as three bits, e.g. 6 gives "110".
	/// </summary>
	private string DeriveMaskBits(int maskNum)
	{
		return IntToBinaryString(maskNum, 3);
	}

	/// <summary>
	/// Builds the lookup key, e.g. "M3", and writes the fifteen bits twice at one-based (row,
	/// column) positions. First copy: bits 0 to 5 along row 17, columns 1 to 6; bits 6 and 7 at
	/// columns 8 and 9; bits 8 to 14 up column 9 in rows 18 and 20 to 25. Second copy: bits 0 to 6
	/// in column 9, rows 1 to 7, then bits 7 to 14 along row 17, columns 18 to 25.
	/// </summary>
	private void PopulateVersionFormatString()
	{
		string tryFormatString = errorCorrectionLevel + tryMask.ToString();
		string thisStringOfInterest = LookUpFormatString(tryFormatString);
		PopulateVersionFormatModule(17, 1, thisStringOfInterest, 0);
		PopulateVersionFormatModule(17, 2, thisStringOfInterest, 1);
		PopulateVersionFormatModule(17, 3, thisStringOfInterest, 2);
		PopulateVersionFormatModule(17, 4, thisStringOfInterest, 3);
		PopulateVersionFormatModule(17, 5, thisStringOfInterest, 4);
		PopulateVersionFormatModule(17, 6, thisStringOfInterest, 5);
		// Column 7 is skipped: array cell [16, 6] holds a fixed 1.
		PopulateVersionFormatModule(17, 8, thisStringOfInterest, 6);
		PopulateVersionFormatModule(17, 9, thisStringOfInterest, 7);
		PopulateVersionFormatModule(18, 9, thisStringOfInterest, 8);
		// Row 19 is skipped: array cell [18, 8] holds a fixed 1.
		PopulateVersionFormatModule(20, 9, thisStringOfInterest, 9);
		PopulateVersionFormatModule(21, 9, thisStringOfInterest, 10);
		PopulateVersionFormatModule(22, 9, thisStringOfInterest, 11);
		PopulateVersionFormatModule(23, 9, thisStringOfInterest, 12);
		PopulateVersionFormatModule(24, 9, thisStringOfInterest, 13);
		PopulateVersionFormatModule(25, 9, thisStringOfInterest, 14);

		PopulateVersionFormatModule(1, 9, thisStringOfInterest, 0);
		PopulateVersionFormatModule(2, 9, thisStringOfInterest, 1);
		PopulateVersionFormatModule(3, 9, thisStringOfInterest, 2);
		PopulateVersionFormatModule(4, 9, thisStringOfInterest, 3);
		PopulateVersionFormatModule(5, 9, thisStringOfInterest, 4);
		PopulateVersionFormatModule(6, 9, thisStringOfInterest, 5);
		PopulateVersionFormatModule(7, 9, thisStringOfInterest, 6);
		PopulateVersionFormatModule(17, 18, thisStringOfInterest, 7);
		PopulateVersionFormatModule(17, 19, thisStringOfInterest, 8);
		PopulateVersionFormatModule(17, 20, thisStringOfInterest, 9);
		PopulateVersionFormatModule(17, 21, thisStringOfInterest, 10);
		PopulateVersionFormatModule(17, 22, thisStringOfInterest, 11);
		PopulateVersionFormatModule(17, 23, thisStringOfInterest, 12);
		PopulateVersionFormatModule(17, 24, thisStringOfInterest, 13);
		PopulateVersionFormatModule(17, 25, thisStringOfInterest, 14);
	}

	/// <summary>
	/// Writes one character of the format string as a cell value; anything other than "0" becomes
	/// 1.
	/// </summary>
	private void PopulateVersionFormatModule(int row, int col, string thisFormatString, int thisFormatStringPos)
	{
		if (thisFormatString.Substring(thisFormatStringPos, 1) == "0")
		{
			WriteToQRArray(row, col, 0);
		}
		else
		{
			WriteToQRArray(row, col, 1);
		}
	}

	/// <summary>
	/// Converts one-based row and column to array indices; row 1 is the bottom line of the printed
	/// output.
	/// </summary>
	private void WriteToQRArray(int row, int col, int value)
	{
		QRArray[row - 1, col - 1] = value;
	}

	/// <summary>
	/// Rebuilt from scratch on each call. 1 and 0 are fixed cells, -1 cells receive data bits, and
	/// -2 cells are exactly the thirty positions PopulateVersionFormatString writes, so none are
	/// left in the output.
	/// </summary>
	private void InitialiseQRArray()
	{
		QRArray = new int[RowLimit, ColumnLimit];
		OriginalArray = new int[RowLimit, ColumnLimit];

		// Array row 24 prints first; 7-by-7 squares sit at rows 18 to 24 in columns 0 to 6 and 18
		// to 24 (top-left and top-right) and at rows 0 to 6, columns 0 to 6 (bottom-left).
		QRArray[24, 0] = 1;
		QRArray[24, 1] = 1;
		QRArray[24, 2] = 1;
		QRArray[24, 3] = 1;
		QRArray[24, 4] = 1;
		QRArray[24, 5] = 1;
		QRArray[24, 6] = 1;
		QRArray[24, 7] = 0;
		QRArray[24, 8] = -2;
		QRArray[24, 9] = -1;
		QRArray[24, 10] = -1;
		QRArray[24, 11] = -1;
		QRArray[24, 12] = -1;
		QRArray[24, 13] = -1;
		QRArray[24, 14] = -1;
		QRArray[24, 15] = -1;
		QRArray[24, 16] = -1;
		QRArray[24, 17] = 0;
		QRArray[24, 18] = 1;
		QRArray[24, 19] = 1;
		QRArray[24, 20] = 1;
		QRArray[24, 21] = 1;
		QRArray[24, 22] = 1;
		QRArray[24, 23] = 1;
		QRArray[24, 24] = 1;

		QRArray[23, 0] = 1;
		QRArray[23, 1] = 0;
		QRArray[23, 2] = 0;
		QRArray[23, 3] = 0;
		QRArray[23, 4] = 0;
		QRArray[23, 5] = 0;
		QRArray[23, 6] = 1;
		QRArray[23, 7] = 0;
		QRArray[23, 8] = -2;
		QRArray[23, 9] = -1;
		QRArray[23, 10] = -1;
		QRArray[23, 11] = -1;
		QRArray[23, 12] = -1;
		QRArray[23, 13] = -1;
		QRArray[23, 14] = -1;
		QRArray[23, 15] = -1;
		QRArray[23, 16] = -1;
		QRArray[23, 17] = 0;
		QRArray[23, 18] = 1;
		QRArray[23, 19] = 0;
		QRArray[23, 20] = 0;
		QRArray[23, 21] = 0;
		QRArray[23, 22] = 0;
		QRArray[23, 23] = 0;
		QRArray[23, 24] = 1;

		QRArray[22, 0] = 1;
		QRArray[22, 1] = 0;
		QRArray[22, 2] = 1;
		QRArray[22, 3] = 1;
		QRArray[22, 4] = 1;
		QRArray[22, 5] = 0;
		QRArray[22, 6] = 1;
		QRArray[22, 7] = 0;
		QRArray[22, 8] = -2;
		QRArray[22, 9] = -1;
		QRArray[22, 10] = -1;
		QRArray[22, 11] = -1;
		QRArray[22, 12] = -1;
		QRArray[22, 13] = -1;
		QRArray[22, 14] = -1;
		QRArray[22, 15] = -1;
		QRArray[22, 16] = -1;
		QRArray[22, 17] = 0;
		QRArray[22, 18] = 1;
		QRArray[22, 19] = 0;
		QRArray[22, 20] = 1;
		QRArray[22, 21] = 1;
		QRArray[22, 22] = 1;
		QRArray[22, 23] = 0;
		QRArray[22, 24] = 1;

		QRArray[21, 0] = 1;
		QRArray[21, 1] = 0;
		QRArray[21, 2] = 1;
		QRArray[21, 3] = 1;
		QRArray[21, 4] = 1;
		QRArray[21, 5] = 0;
		QRArray[21, 6] = 1;
		QRArray[21, 7] = 0;
		QRArray[21, 8] = -2;
		QRArray[21, 9] = -1;
		QRArray[21, 10] = -1;
		QRArray[21, 11] = -1;
		QRArray[21, 12] = -1;
		QRArray[21, 13] = -1;
		QRArray[21, 14] = -1;
		QRArray[21, 15] = -1;
		QRArray[21, 16] = -1;
		QRArray[21, 17] = 0;
		QRArray[21, 18] = 1;
		QRArray[21, 19] = 0;
		QRArray[21, 20] = 1;
		QRArray[21, 21] = 1;
		QRArray[21, 22] = 1;
		QRArray[21, 23] = 0;
		QRArray[21, 24] = 1;

		QRArray[20, 0] = 1;
		QRArray[20, 1] = 0;
		QRArray[20, 2] = 1;
		QRArray[20, 3] = 1;
		QRArray[20, 4] = 1;
		QRArray[20, 5] = 0;
		QRArray[20, 6] = 1;
		QRArray[20, 7] = 0;
		QRArray[20, 8] = -2;
		QRArray[20, 9] = -1;
		QRArray[20, 10] = -1;
		QRArray[20, 11] = -1;
		QRArray[20, 12] = -1;
		QRArray[20, 13] = -1;
		QRArray[20, 14] = -1;
		QRArray[20, 15] = -1;
		QRArray[20, 16] = -1;
		QRArray[20, 17] = 0;
		QRArray[20, 18] = 1;
		QRArray[20, 19] = 0;
		QRArray[20, 20] = 1;
		QRArray[20, 21] = 1;
		QRArray[20, 22] = 1;
		QRArray[20, 23] = 0;
		QRArray[20, 24] = 1;

		QRArray[19, 0] = 1;
		QRArray[19, 1] = 0;
		QRArray[19, 2] = 0;
		QRArray[19, 3] = 0;
		QRArray[19, 4] = 0;
		QRArray[19, 5] = 0;
		QRArray[19, 6] = 1;
		QRArray[19, 7] = 0;
		QRArray[19, 8] = -2;
		QRArray[19, 9] = -1;
		QRArray[19, 10] = -1;
		QRArray[19, 11] = -1;
		QRArray[19, 12] = -1;
		QRArray[19, 13] = -1;
		QRArray[19, 14] = -1;
		QRArray[19, 15] = -1;
		QRArray[19, 16] = -1;
		QRArray[19, 17] = 0;
		QRArray[19, 18] = 1;
		QRArray[19, 19] = 0;
		QRArray[19, 20] = 0;
		QRArray[19, 21] = 0;
		QRArray[19, 22] = 0;
		QRArray[19, 23] = 0;
		QRArray[19, 24] = 1;

		// Between the two top squares this row alternates 1 and 0; these cells are fixed and never
		// masked.
		QRArray[18, 0] = 1;
		QRArray[18, 1] = 1;
		QRArray[18, 2] = 1;
		QRArray[18, 3] = 1;
		QRArray[18, 4] = 1;
		QRArray[18, 5] = 1;
		QRArray[18, 6] = 1;
		QRArray[18, 7] = 0;
		QRArray[18, 8] = 1;
		QRArray[18, 9] = 0;
		QRArray[18, 10] = 1;
		QRArray[18, 11] = 0;
		QRArray[18, 12] = 1;
		QRArray[18, 13] = 0;
		QRArray[18, 14] = 1;
		QRArray[18, 15] = 0;
		QRArray[18, 16] = 1;
		QRArray[18, 17] = 0;
		QRArray[18, 18] = 1;
		QRArray[18, 19] = 1;
		QRArray[18, 20] = 1;
		QRArray[18, 21] = 1;
		QRArray[18, 22] = 1;
		QRArray[18, 23] = 1;
		QRArray[18, 24] = 1;

		QRArray[17, 0] = 0;
		QRArray[17, 1] = 0;
		QRArray[17, 2] = 0;
		QRArray[17, 3] = 0;
		QRArray[17, 4] = 0;
		QRArray[17, 5] = 0;
		QRArray[17, 6] = 0;
		QRArray[17, 7] = 0;
		QRArray[17, 8] = -2;
		QRArray[17, 9] = -1;
		QRArray[17, 10] = -1;
		QRArray[17, 11] = -1;
		QRArray[17, 12] = -1;
		QRArray[17, 13] = -1;
		QRArray[17, 14] = -1;
		QRArray[17, 15] = -1;
		QRArray[17, 16] = -1;
		QRArray[17, 17] = 0;
		QRArray[17, 18] = 0;
		QRArray[17, 19] = 0;
		QRArray[17, 20] = 0;
		QRArray[17, 21] = 0;
		QRArray[17, 22] = 0;
		QRArray[17, 23] = 0;
		QRArray[17, 24] = 0;

		// Reserved for format bits except the fixed cell in column 6; columns 9 to 16 stay open
		// for data.
		QRArray[16, 0] = -2;
		QRArray[16, 1] = -2;
		QRArray[16, 2] = -2;
		QRArray[16, 3] = -2;
		QRArray[16, 4] = -2;
		QRArray[16, 5] = -2;
		QRArray[16, 6] = 1;
		QRArray[16, 7] = -2;
		QRArray[16, 8] = -2;
		QRArray[16, 9] = -1;
		QRArray[16, 10] = -1;
		QRArray[16, 11] = -1;
		QRArray[16, 12] = -1;
		QRArray[16, 13] = -1;
		QRArray[16, 14] = -1;
		QRArray[16, 15] = -1;
		QRArray[16, 16] = -1;
		QRArray[16, 17] = -2;
		QRArray[16, 18] = -2;
		QRArray[16, 19] = -2;
		QRArray[16, 20] = -2;
		QRArray[16, 21] = -2;
		QRArray[16, 22] = -2;
		QRArray[16, 23] = -2;
		QRArray[16, 24] = -2;

		QRArray[15, 0] = -1;
		QRArray[15, 1] = -1;
		QRArray[15, 2] = -1;
		QRArray[15, 3] = -1;
		QRArray[15, 4] = -1;
		QRArray[15, 5] = -1;
		QRArray[15, 6] = 0;
		QRArray[15, 7] = -1;
		QRArray[15, 8] = -1;
		QRArray[15, 9] = -1;
		QRArray[15, 10] = -1;
		QRArray[15, 11] = -1;
		QRArray[15, 12] = -1;
		QRArray[15, 13] = -1;
		QRArray[15, 14] = -1;
		QRArray[15, 15] = -1;
		QRArray[15, 16] = -1;
		QRArray[15, 17] = -1;
		QRArray[15, 18] = -1;
		QRArray[15, 19] = -1;
		QRArray[15, 20] = -1;
		QRArray[15, 21] = -1;
		QRArray[15, 22] = -1;
		QRArray[15, 23] = -1;
		QRArray[15, 24] = -1;

		QRArray[14, 0] = -1;
		QRArray[14, 1] = -1;
		QRArray[14, 2] = -1;
		QRArray[14, 3] = -1;
		QRArray[14, 4] = -1;
		QRArray[14, 5] = -1;
		QRArray[14, 6] = 1;
		QRArray[14, 7] = -1;
		QRArray[14, 8] = -1;
		QRArray[14, 9] = -1;
		QRArray[14, 10] = -1;
		QRArray[14, 11] = -1;
		QRArray[14, 12] = -1;
		QRArray[14, 13] = -1;
		QRArray[14, 14] = -1;
		QRArray[14, 15] = -1;
		QRArray[14, 16] = -1;
		QRArray[14, 17] = -1;
		QRArray[14, 18] = -1;
		QRArray[14, 19] = -1;
		QRArray[14, 20] = -1;
		QRArray[14, 21] = -1;
		QRArray[14, 22] = -1;
		QRArray[14, 23] = -1;
		QRArray[14, 24] = -1;

		QRArray[13, 0] = -1;
		QRArray[13, 1] = -1;
		QRArray[13, 2] = -1;
		QRArray[13, 3] = -1;
		QRArray[13, 4] = -1;
		QRArray[13, 5] = -1;
		QRArray[13, 6] = 0;
		QRArray[13, 7] = -1;
		QRArray[13, 8] = -1;
		QRArray[13, 9] = -1;
		QRArray[13, 10] = -1;
		QRArray[13, 11] = -1;
		QRArray[13, 12] = -1;
		QRArray[13, 13] = -1;
		QRArray[13, 14] = -1;
		QRArray[13, 15] = -1;
		QRArray[13, 16] = -1;
		QRArray[13, 17] = -1;
		QRArray[13, 18] = -1;
		QRArray[13, 19] = -1;
		QRArray[13, 20] = -1;
		QRArray[13, 21] = -1;
		QRArray[13, 22] = -1;
		QRArray[13, 23] = -1;
		QRArray[13, 24] = -1;

		QRArray[12, 0] = -1;
		QRArray[12, 1] = -1;
		QRArray[12, 2] = -1;
		QRArray[12, 3] = -1;
		QRArray[12, 4] = -1;
		QRArray[12, 5] = -1;
		QRArray[12, 6] = 1;
		QRArray[12, 7] = -1;
		QRArray[12, 8] = -1;
		QRArray[12, 9] = -1;
		QRArray[12, 10] = -1;
		QRArray[12, 11] = -1;
		QRArray[12, 12] = -1;
		QRArray[12, 13] = -1;
		QRArray[12, 14] = -1;
		QRArray[12, 15] = -1;
		QRArray[12, 16] = -1;
		QRArray[12, 17] = -1;
		QRArray[12, 18] = -1;
		QRArray[12, 19] = -1;
		QRArray[12, 20] = -1;
		QRArray[12, 21] = -1;
		QRArray[12, 22] = -1;
		QRArray[12, 23] = -1;
		QRArray[12, 24] = -1;

		QRArray[11, 0] = -1;
		QRArray[11, 1] = -1;
		QRArray[11, 2] = -1;
		QRArray[11, 3] = -1;
		QRArray[11, 4] = -1;
		QRArray[11, 5] = -1;
		QRArray[11, 6] = 0;
		QRArray[11, 7] = -1;
		QRArray[11, 8] = -1;
		QRArray[11, 9] = -1;
		QRArray[11, 10] = -1;
		QRArray[11, 11] = -1;
		QRArray[11, 12] = -1;
		QRArray[11, 13] = -1;
		QRArray[11, 14] = -1;
		QRArray[11, 15] = -1;
		QRArray[11, 16] = -1;
		QRArray[11, 17] = -1;
		QRArray[11, 18] = -1;
		QRArray[11, 19] = -1;
		QRArray[11, 20] = -1;
		QRArray[11, 21] = -1;
		QRArray[11, 22] = -1;
		QRArray[11, 23] = -1;
		QRArray[11, 24] = -1;

		QRArray[10, 0] = -1;
		QRArray[10, 1] = -1;
		QRArray[10, 2] = -1;
		QRArray[10, 3] = -1;
		QRArray[10, 4] = -1;
		QRArray[10, 5] = -1;
		QRArray[10, 6] = 1;
		QRArray[10, 7] = -1;
		QRArray[10, 8] = -1;
		QRArray[10, 9] = -1;
		QRArray[10, 10] = -1;
		QRArray[10, 11] = -1;
		QRArray[10, 12] = -1;
		QRArray[10, 13] = -1;
		QRArray[10, 14] = -1;
		QRArray[10, 15] = -1;
		QRArray[10, 16] = -1;
		QRArray[10, 17] = -1;
		QRArray[10, 18] = -1;
		QRArray[10, 19] = -1;
		QRArray[10, 20] = -1;
		QRArray[10, 21] = -1;
		QRArray[10, 22] = -1;
		QRArray[10, 23] = -1;
		QRArray[10, 24] = -1;

		QRArray[9, 0] = -1;
		QRArray[9, 1] = -1;
		QRArray[9, 2] = -1;
		QRArray[9, 3] = -1;
		QRArray[9, 4] = -1;
		QRArray[9, 5] = -1;
		QRArray[9, 6] = 0;
		QRArray[9, 7] = -1;
		QRArray[9, 8] = -1;
		QRArray[9, 9] = -1;
		QRArray[9, 10] = -1;
		QRArray[9, 11] = -1;
		QRArray[9, 12] = -1;
		QRArray[9, 13] = -1;
		QRArray[9, 14] = -1;
		QRArray[9, 15] = -1;
		QRArray[9, 16] = -1;
		QRArray[9, 17] = -1;
		QRArray[9, 18] = -1;
		QRArray[9, 19] = -1;
		QRArray[9, 20] = -1;
		QRArray[9, 21] = -1;
		QRArray[9, 22] = -1;
		QRArray[9, 23] = -1;
		QRArray[9, 24] = -1;

		// Columns 16 to 20 of rows 4 to 8 form a fixed 5-by-5 square, which placement flows
		// around.
		QRArray[8, 0] = -1;
		QRArray[8, 1] = -1;
		QRArray[8, 2] = -1;
		QRArray[8, 3] = -1;
		QRArray[8, 4] = -1;
		QRArray[8, 5] = -1;
		QRArray[8, 6] = 1;
		QRArray[8, 7] = -1;
		QRArray[8, 8] = -1;
		QRArray[8, 9] = -1;
		QRArray[8, 10] = -1;
		QRArray[8, 11] = -1;
		QRArray[8, 12] = -1;
		QRArray[8, 13] = -1;
		QRArray[8, 14] = -1;
		QRArray[8, 15] = -1;
		QRArray[8, 16] = 1;
		QRArray[8, 17] = 1;
		QRArray[8, 18] = 1;
		QRArray[8, 19] = 1;
		QRArray[8, 20] = 1;
		QRArray[8, 21] = -1;
		QRArray[8, 22] = -1;
		QRArray[8, 23] = -1;
		QRArray[8, 24] = -1;

		QRArray[7, 0] = 0;
		QRArray[7, 1] = 0;
		QRArray[7, 2] = 0;
		QRArray[7, 3] = 0;
		QRArray[7, 4] = 0;
		QRArray[7, 5] = 0;
		QRArray[7, 6] = 0;
		QRArray[7, 7] = 0;
		// A single fixed 1 in the row just above the bottom-left square, in the column reserved
		// for format bits.
		QRArray[7, 8] = 1;
		QRArray[7, 9] = -1;
		QRArray[7, 10] = -1;
		QRArray[7, 11] = -1;
		QRArray[7, 12] = -1;
		QRArray[7, 13] = -1;
		QRArray[7, 14] = -1;
		QRArray[7, 15] = -1;
		QRArray[7, 16] = 1;
		QRArray[7, 17] = 0;
		QRArray[7, 18] = 0;
		QRArray[7, 19] = 0;
		QRArray[7, 20] = 1;
		QRArray[7, 21] = -1;
		QRArray[7, 22] = -1;
		QRArray[7, 23] = -1;
		QRArray[7, 24] = -1;

		QRArray[6, 0] = 1;
		QRArray[6, 1] = 1;
		QRArray[6, 2] = 1;
		QRArray[6, 3] = 1;
		QRArray[6, 4] = 1;
		QRArray[6, 5] = 1;
		QRArray[6, 6] = 1;
		QRArray[6, 7] = 0;
		QRArray[6, 8] = -2;
		QRArray[6, 9] = -1;
		QRArray[6, 10] = -1;
		QRArray[6, 11] = -1;
		QRArray[6, 12] = -1;
		QRArray[6, 13] = -1;
		QRArray[6, 14] = -1;
		QRArray[6, 15] = -1;
		QRArray[6, 16] = 1;
		QRArray[6, 17] = 0;
		QRArray[6, 18] = 1;
		QRArray[6, 19] = 0;
		QRArray[6, 20] = 1;
		QRArray[6, 21] = -1;
		QRArray[6, 22] = -1;
		QRArray[6, 23] = -1;
		QRArray[6, 24] = -1;

		QRArray[5, 0] = 1;
		QRArray[5, 1] = 0;
		QRArray[5, 2] = 0;
		QRArray[5, 3] = 0;
		QRArray[5, 4] = 0;
		QRArray[5, 5] = 0;
		QRArray[5, 6] = 1;
		QRArray[5, 7] = 0;
		QRArray[5, 8] = -2;
		QRArray[5, 9] = -1;
		QRArray[5, 10] = -1;
		QRArray[5, 11] = -1;
		QRArray[5, 12] = -1;
		QRArray[5, 13] = -1;
		QRArray[5, 14] = -1;
		QRArray[5, 15] = -1;
		QRArray[5, 16] = 1;
		QRArray[5, 17] = 0;
		QRArray[5, 18] = 0;
		QRArray[5, 19] = 0;
		QRArray[5, 20] = 1;
		QRArray[5, 21] = -1;
		QRArray[5, 22] = -1;
		QRArray[5, 23] = -1;
		QRArray[5, 24] = -1;

		QRArray[4, 0] = 1;
		QRArray[4, 1] = 0;
		QRArray[4, 2] = 1;
		QRArray[4, 3] = 1;
		QRArray[4, 4] = 1;
		QRArray[4, 5] = 0;
		QRArray[4, 6] = 1;
		QRArray[4, 7] = 0;
		QRArray[4, 8] = -2;
		QRArray[4, 9] = -1;
		QRArray[4, 10] = -1;
		QRArray[4, 11] = -1;
		QRArray[4, 12] = -1;
		QRArray[4, 13] = -1;
		QRArray[4, 14] = -1;
		QRArray[4, 15] = -1;
		QRArray[4, 16] = 1;
		QRArray[4, 17] = 1;
		QRArray[4, 18] = 1;
		QRArray[4, 19] = 1;
		QRArray[4, 20] = 1;
		QRArray[4, 21] = -1;
		QRArray[4, 22] = -1;
		QRArray[4, 23] = -1;
		QRArray[4, 24] = -1;

		QRArray[3, 0] = 1;
		QRArray[3, 1] = 0;
		QRArray[3, 2] = 1;
		QRArray[3, 3] = 1;
		QRArray[3, 4] = 1;
		QRArray[3, 5] = 0;
		QRArray[3, 6] = 1;
		QRArray[3, 7] = 0;
		QRArray[3, 8] = -2;
		QRArray[3, 9] = -1;
		QRArray[3, 10] = -1;
		QRArray[3, 11] = -1;
		QRArray[3, 12] = -1;
		QRArray[3, 13] = -1;
		QRArray[3, 14] = -1;
		QRArray[3, 15] = -1;
		QRArray[3, 16] = -1;
		QRArray[3, 17] = -1;
		QRArray[3, 18] = -1;
		QRArray[3, 19] = -1;
		QRArray[3, 20] = -1;
		QRArray[3, 21] = -1;
		QRArray[3, 22] = -1;
		QRArray[3, 23] = -1;
		QRArray[3, 24] = -1;

		QRArray[2, 0] = 1;
		QRArray[2, 1] = 0;
		QRArray[2, 2] = 1;
		QRArray[2, 3] = 1;
		QRArray[2, 4] = 1;
		QRArray[2, 5] = 0;
		QRArray[2, 6] = 1;
		QRArray[2, 7] = 0;
		QRArray[2, 8] = -2;
		QRArray[2, 9] = -1;
		QRArray[2, 10] = -1;
		QRArray[2, 11] = -1;
		QRArray[2, 12] = -1;
		QRArray[2, 13] = -1;
		QRArray[2, 14] = -1;
		QRArray[2, 15] = -1;
		QRArray[2, 16] = -1;
		QRArray[2, 17] = -1;
		QRArray[2, 18] = -1;
		QRArray[2, 19] = -1;
		QRArray[2, 20] = -1;
		QRArray[2, 21] = -1;
		QRArray[2, 22] = -1;
		QRArray[2, 23] = -1;
		QRArray[2, 24] = -1;

		QRArray[1, 0] = 1;
		QRArray[1, 1] = 0;
		QRArray[1, 2] = 0;
		QRArray[1, 3] = 0;
		QRArray[1, 4] = 0;
		QRArray[1, 5] = 0;
		QRArray[1, 6] = 1;
		QRArray[1, 7] = 0;
		QRArray[1, 8] = -2;
		QRArray[1, 9] = -1;
		QRArray[1, 10] = -1;
		QRArray[1, 11] = -1;
		QRArray[1, 12] = -1;
		QRArray[1, 13] = -1;
		QRArray[1, 14] = -1;
		QRArray[1, 15] = -1;
		QRArray[1, 16] = -1;
		QRArray[1, 17] = -1;
		QRArray[1, 18] = -1;
		QRArray[1, 19] = -1;
		QRArray[1, 20] = -1;
		QRArray[1, 21] = -1;
		QRArray[1, 22] = -1;
		QRArray[1, 23] = -1;
		QRArray[1, 24] = -1;

		QRArray[0, 0] = 1;
		QRArray[0, 1] = 1;
		QRArray[0, 2] = 1;
		QRArray[0, 3] = 1;
		QRArray[0, 4] = 1;
		QRArray[0, 5] = 1;
		QRArray[0, 6] = 1;
		QRArray[0, 7] = 0;
		QRArray[0, 8] = -2;
		QRArray[0, 9] = -1;
		QRArray[0, 10] = -1;
		QRArray[0, 11] = -1;
		QRArray[0, 12] = -1;
		QRArray[0, 13] = -1;
		QRArray[0, 14] = -1;
		QRArray[0, 15] = -1;
		QRArray[0, 16] = -1;
		QRArray[0, 17] = -1;
		QRArray[0, 18] = -1;
		QRArray[0, 19] = -1;
		QRArray[0, 20] = -1;
		QRArray[0, 21] = -1;
		QRArray[0, 22] = -1;
		QRArray[0, 23] = -1;
		QRArray[0, 24] = -1;

		// The copy must be taken here, before placement, because ApplyMask needs it to still show
		// -1 for data cells.
		for (int i = 0; i < RowLimit; i++)
		{
			for (int j = 0; j < ColumnLimit; j++)
			{
				OriginalArray[i, j] = QRArray[i, j];
			}
		}
	}

	/// <summary>
	/// Joins cell values in printed order, top row first, with | after each row, into a local
	/// string.
	/// </summary>
	private void WriteQRBinaryString()
	{
		string returnString = "";
		for (int i = RowLimit - 1; i >= 0; i--)
		{
			for (int j = 0; j < ColumnLimit; j++)
			{
				returnString = returnString + QRArray[i, j].ToString();
			}
			returnString = returnString + "|";
		}
	}

	/// <summary>
	/// Builds the symbol for QRWord and returns it row by row from array row 24 down. With border,
	/// each row gets a 0 on both sides and a 27-zero row goes above and below; with delimeter, a |
	/// follows the top border and every row. With both, that is 28 + 25 * 28 + 28 = 756 characters.
	/// </summary>
	public string ReturnQRBinaryString(string QRWord, bool delimeter, bool border)
	{
		PopulateQRFrame(QRWord);
		string returnString = "";
		if (border)
		{
			returnString = returnString + "000000000000000000000000000";
		}
		// Without border the delimiter still adds a leading |, and the string ends with two of
		// them.
		if (delimeter)
		{
			returnString = returnString + "|";
		}
		for (int i = RowLimit - 1; i >= 0; i--)
		{
			if (border)
			{
				returnString = returnString + "0";
			}
			for (int j = 0; j < ColumnLimit; j++)
			{
				// Every cell holds 0 or 1 by now, so each adds one character.
				returnString = returnString + QRArray[i, j].ToString();
			}
			if (border)
			{
				returnString = returnString + "0";
			}
			if (delimeter)
			{
				returnString = returnString + "|";
			}
		}
		if (border)
		{
			returnString = returnString + "000000000000000000000000000";
		}
		if (delimeter)
		{
			returnString = returnString + "|";
		}
		return returnString;
	}

	/// <summary>
	/// Resets the cursor and counters so PopulateQRFrame can run again on the same instance;
	/// updatecolumn is set later in PopulateQRFrame.
	/// </summary>
	private void InitialiseVariables()
	{
		currentBit = 0;
		placingUp = true;
		finished = false;
		updaterow = 1;
	}
}
