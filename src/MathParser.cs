/*
 * Evaluates an arithmetic string of unsigned decimal numbers joined by +, -, * and /, with no
 * parentheses or spaces. Multiplication and division bind tighter than addition and subtraction,
 * and each level is applied left to right.
 */
using System.Globalization;
using UnityEngine;


public class MathParser {
    public static double EvalExpression(char[] expr) {

        return parseSummands(expr, 0);
    }
    /// <summary>
    /// Example "2+3*4": parseFactors returns 2 and stops at '+'. It is then called again and
    /// returns 3*4 = 12, giving 14.
    /// </summary>
    private static double parseSummands(char[] expr, int index) {
        // Parse summation/subtraction
        double result = parseFactors(expr, ref index);
        while (true) {
            char nextOperator = expr[index];
            if (nextOperator != '+' && nextOperator != '-') {
                break;
            }
            index++;
            double next = parseFactors(expr, ref index);
            if (nextOperator == '+') result += next;
            else result -= next;
        }
        return result;
    }
    private static double parseFactors(char[] expr, ref int index) {
        // Parse multiplication/division
        double result = GetDouble(expr, ref index);
        while (true) {
            char nextOperator = expr[index];
            if (nextOperator != '/' && nextOperator != '*') {
                break;
            }
            index++;
            double next = GetDouble(expr, ref index);
            if (nextOperator == '/') result /= next;
            else result *= next;
        }
        return result;
    }
    private static double GetDouble(char[] expr, ref int index) {
        // Get a double from string
        string res = string.Empty;

        // On reaching the end of the array, index is moved back onto the final digit. Both callers
        // then read that digit as a non-operator and stop.
        while ((expr[index] >= '0' && expr[index] <= '9') || expr[index] == '.')
        {
            res += expr[index].ToString();
            index++;

            if (index == expr.Length)
            {
                index--;
                break;
            }
        }
        return double.Parse(res, CultureInfo.InvariantCulture);
    }

}
