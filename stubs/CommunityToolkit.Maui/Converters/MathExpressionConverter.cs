// Stand-in for CommunityToolkit.Maui.Converters.MathExpressionConverter.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

/// <summary>
/// Works out the arithmetic expression in the parameter with x as the bound number, for example
/// Width with 'x/2'. Takes numbers, x, + - * /, unary minus and brackets.
/// </summary>
public class MathExpressionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var result = new Evaluator((string)parameter, System.Convert.ToDouble(value, CultureInfo.InvariantCulture)).Evaluate();
        return targetType.IsPrimitive ? System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture) : result;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();

    /// <summary>
    /// Recursive descent: sums of products of factors, left to right.
    /// </summary>
    sealed class Evaluator(string expression, double x)
    {
        readonly string _text = expression.Replace(" ", string.Empty);
        int _position;

        public double Evaluate()
        {
            var value = Sum();
            if (_position != _text.Length)
                throw new FormatException($"Unexpected '{_text[_position]}' in '{_text}'.");
            return value;
        }

        double Sum()
        {
            var value = Product();
            while (Peek() is '+' or '-')
                value = _text[_position++] == '+' ? value + Product() : value - Product();
            return value;
        }

        double Product()
        {
            var value = Factor();
            while (Peek() is '*' or '/')
                value = _text[_position++] == '*' ? value * Factor() : value / Factor();
            return value;
        }

        double Factor()
        {
            switch (Peek())
            {
                case '-':
                    _position++;
                    return -Factor();
                case '(':
                    _position++;
                    var inner = Sum();
                    if (Peek() != ')')
                        throw new FormatException($"Missing ')' in '{_text}'.");
                    _position++;
                    return inner;
                case 'x' or 'X':
                    _position++;
                    return x;
            }

            var start = _position;
            while (Peek() is >= '0' and <= '9' or '.')
                _position++;
            return double.Parse(_text.AsSpan(start, _position - start), CultureInfo.InvariantCulture);
        }

        char Peek() => _position < _text.Length ? _text[_position] : '\0';
    }
}
