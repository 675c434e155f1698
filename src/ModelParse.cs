/*
 * Parses level text fields into values. EquationParse splits an equation at its first equals sign,
 * and ConditionParse reads a comma list into an action type, one or two numbers and an equality
 * flag. MapSquareParse and TriangleParse read digit strings into two integer grids each. Every
 * parser does all its work in the constructor, and malformed numbers make int.Parse throw.
 */
using UnityEngine;

public class EquationParse
{
    public string VeA;
    public string VeB;

    public EquationParse(string data)
    {
        // "12+3=15" gives VeA "12+3" and VeB "15". Without an equals sign, IndexOf returns -1 and
        // Substring throws.
        int sperate = data.IndexOf("=");
        this.VeA = data.Substring(0, sperate);
        this.VeB = data.Substring(sperate + 1, data.Length - sperate - 1);
    }
}

public class ConditionParse
{
    public ConditionType type;
    public int num1;
    public int num2;
    public bool isEqual;

    public ConditionParse(string data)
    {
        isEqual = false;
        // num2 stays -1 when the text carries only one number.
        num2 = -1;

        // Example "add,2,3,equal": the flag is set and ",equal" is removed, then "add," is
        // removed, which leaves "2,3" for num1 2 and num2 3.
        if (data.Contains("equal"))
        {
            data = data.Replace(",equal", string.Empty);
            isEqual = true;
        }

        // remove must be tested before move because "remove" contains "move". If no keyword is
        // found, type keeps its default enum value and the whole text goes to int.Parse.
        if (data.Contains("add"))
        {
            type = ConditionType.Add;
            data = data.Replace("add,", string.Empty);
        }
        else if (data.Contains("remove"))
        {
            type = ConditionType.Remove;
            data = data.Replace("remove,", string.Empty);
        }
        else if (data.Contains("move"))
        {
            type = ConditionType.Move;
            data = data.Replace("move,", string.Empty);
        }

        int sperate = data.IndexOf(",");
        if (sperate == -1)
        {
            num1 = int.Parse(data);
        }
        else
        {
            num1 = int.Parse(data.Substring(0, sperate));
            // A trailing comma, as in "1,", leaves num2 at -1 instead of parsing an empty string.
            if (data.Length > sperate + 1)
                num2 = int.Parse(data.Substring(sperate + 1, data.Length - sperate - 1));
        }
    }
}

public class MapSquareParse
{
    public int numCol;
    public int numRow;

    public int[,] cols;
    public int[,] rows;

    public MapSquareParse(string expression, string matrix)
    {
        // The expression is "columns,rows". rows gets one more first index than there are rows,
        // and cols gets one more second index than there are columns. Commas are stripped from the
        // matrix so that each character is one digit.
        int sepr = expression.IndexOf(",");
        numCol = int.Parse(expression.Substring(0, sepr));
        numRow = int.Parse(expression.Substring((sepr + 1), expression.Length - sepr - 1));

        rows = new int[numRow + 1, numCol];
        cols = new int[numRow, numCol + 1];

        matrix = matrix.Replace(",", string.Empty);

        // The digits come in blocks of 2*numRow+1 for each column j. The first numRow digits are
        // cols[0..numRow-1, j], and the next numRow+1 digits are rows[0..numRow, j]; the last
        // block holds only cols. With 1 column and 1 row, index 0 is cols[0,0], indexes 1 and 2
        // are rows[0,0] and rows[1,0], and index 3 is cols[0,1]. Any index past the end of the
        // string yields 0.
        for (int j = 0; j < cols.GetLength(1); j++)
        {
            for (int i = 0; i < cols.GetLength(0); i++)
            {
                if (i + j * (1 + 2 * cols.GetLength(0)) < matrix.Length)
                    cols[i, j] = int.Parse(matrix.Substring(i + j * (1 + 2 * cols.GetLength(0)), 1));
                else
                    cols[i, j] = 0;
            }
        }

        for (int j = 0; j < rows.GetLength(1); j++)
        {
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                if (i + (j + 1) * (rows.GetLength(0) - 1) + j * rows.GetLength(0) < matrix.Length)
                    rows[i, j] = int.Parse(matrix.Substring(i + (j + 1) * (rows.GetLength(0) - 1) + j * rows.GetLength(0), 1));
                else
                    rows[i, j] = 0;
            }
        }
    }
}

public class TriangleParse
{
    public int col;
    public int row;
    public int[,] cols;
    public int[,] rows;

    public TriangleParse(string expression, string matrix)
    {
        // After the commas are removed, col is the length of the expression and row is its first
        // digit. cols has row+1 entries per column, and rows has twice that many but one column
        // fewer.
        expression = expression.Replace(",", string.Empty);
        this.col = expression.Length;
        this.row = int.Parse(expression.Substring(0, 1));

        matrix = matrix.Replace(",", string.Empty);
        this.cols = new int[row + 1, col];
        this.rows = new int[(row + 1) * 2, col - 1];
        int helpNumber = 0;

        // Traced for row 1 and col 3: cols column 0 reads index 0, column 1 reads 5 and 6, and
        // column 2 reads 11. rows column 0 reads 1 to 4 and column 1 reads 7 to 10, so the 12
        // digits are read in order with no gaps. Any index past the end yields 0.
        for (int j = 0; j < cols.GetLength(1); j++)
        {
            for (int i = 0; i < cols.GetLength(0); i++)
            {
                // The last entry of each even column is set to -1 and reads no digit.
                if (j % 2 == 0 && i == cols.GetLength(0) - 1)
                {
                    cols[i, j] = -1;
                }
                else if (j % 2 == 0)
                {
                    if (i + j * (row + 1) * 2 + (row + 1) * j - j / 2 < matrix.Length)
                        cols[i, j] = int.Parse(matrix.Substring(i + j * (row + 1) * 2 + (row + 1) * j - j / 2, 1));
                    else
                        cols[i, j] = 0;
                }
                else
                {
                    helpNumber = j / 2;
                    if (i + j * (row + 1) * 2 + (row + 1) * j - helpNumber - 1 < matrix.Length)
                        cols[i, j] = int.Parse(matrix.Substring(i + j * (row + 1) * 2 + (row + 1) * j - helpNumber - 1, 1));
                    else
                        cols[i, j] = 0;
                }
            }
        }

        for (int j = 0; j < rows.GetLength(1); j++)
        {
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                helpNumber = j / 2;
                if (j % 2 == 0)
                {
                    if (i + (row + 1) * 2 * j + (row * 2 + 1) * helpNumber + row < matrix.Length)
                        this.rows[i, j] = int.Parse(matrix.Substring(i + (row + 1) * 2 * j + (row * 2 + 1) * helpNumber + row, 1));
                    else
                        this.rows[i, j] = 0;
                }
                else
                {
                    if (i + (row + 1) * 2 * j + (helpNumber + 1) * (row * 2 + 1) < matrix.Length)
                        this.rows[i, j] = int.Parse(matrix.Substring(i + (row + 1) * 2 * j + (helpNumber + 1) * (row * 2 + 1), 1));
                    else
                        this.rows[i, j] = 0;
                }
            }
        }
    }
}
