// Stand-in for CommunityToolkit.Maui.Markup: the fluent Bind, layout and text helpers the app's
// code-built views call, and Columns.Define / Rows.Define.
using System.Globalization;
using System.Linq.Expressions;

namespace CommunityToolkit.Maui.Markup
{
    public static class BindableObjectExtensions
    {
        /// <summary>Binds the property to a path on the binding context.</summary>
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path = ".")
            where TBindable : BindableObject
        {
            bindable.SetBinding(targetProperty, new Binding(path));
            return bindable;
        }

        /// <summary>
        /// Binds the property to the member chain the getter reads (vm => vm.A.B becomes path
        /// "A.B"), on the source if given, else on the binding context, so a change anywhere along
        /// the chain refreshes it. A getter that computes from the chain (vm => vm.A.B != null)
        /// binds the chain and applies the rest of the getter as a converter.
        /// </summary>
        public static TBindable Bind<TBindable, TBindingContext, TSource>(this TBindable bindable, BindableProperty targetProperty,
            Expression<Func<TBindingContext, TSource>> getter, TBindingContext source = default)
            where TBindable : BindableObject
        {
            var chain = MemberChain.Find(getter);
            var binding = new Binding(chain == null ? "." : MemberChain.Path(chain));
            if (source != null)
            {
                binding.Source = source;
            }
            if (chain != StripConvert(getter.Body))
            {
                binding.Converter = new GetterConverter<TSource>(getter, chain);
            }
            bindable.SetBinding(targetProperty, binding);
            return bindable;
        }

        private static Expression StripConvert(Expression expression) =>
            expression is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : expression;
    }

    /// <summary>Finds the one member chain a getter reads from its parameter.</summary>
    internal sealed class MemberChain : ExpressionVisitor
    {
        private readonly ParameterExpression _parameter;
        private readonly List<MemberExpression> _chains = [];

        private MemberChain(ParameterExpression parameter)
        {
            _parameter = parameter;
        }

        public static MemberExpression Find(LambdaExpression getter)
        {
            var finder = new MemberChain(getter.Parameters[0]);
            finder.Visit(getter.Body);
            var paths = finder._chains.Select(Path).Distinct().ToList();
            if (paths.Count > 1)
            {
                throw new ArgumentException($"The getter {getter} reads more than one member chain.");
            }
            return finder._chains.FirstOrDefault();
        }

        public static string Path(MemberExpression chain)
        {
            var names = new Stack<string>();
            for (Expression node = chain; node is MemberExpression member; node = member.Expression)
            {
                names.Push(member.Member.Name);
            }
            return string.Join(".", names);
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            Expression root = node;
            while (root is MemberExpression member)
            {
                root = member.Expression;
            }
            if (root == _parameter)
            {
                _chains.Add(node);
                return node;
            }
            return base.VisitMember(node);
        }
    }

    /// <summary>Applies the getter to the value of its member chain, e.g. Icon → Icon != null.</summary>
    internal sealed class GetterConverter<TSource> : IValueConverter
    {
        private readonly Delegate _apply;

        public GetterConverter(LambdaExpression getter, MemberExpression chain)
        {
            var value = Expression.Parameter(chain?.Type ?? getter.Parameters[0].Type, "value");
            var body = new Replace(chain ?? (Expression)getter.Parameters[0], value).Visit(getter.Body);
            _apply = Expression.Lambda(body, value).Compile();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => _apply.DynamicInvoke(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException("A computed getter binds one way.");

        private sealed class Replace(Expression from, Expression to) : ExpressionVisitor
        {
            public override Expression Visit(Expression node) => node == from ? to : base.Visit(node);
        }
    }

    public static class ElementExtensions
    {
        public static TLabel TextColor<TLabel>(this TLabel label, Color textColor) where TLabel : Label
        {
            label.TextColor = textColor;
            return label;
        }

        public static TLabel FontSize<TLabel>(this TLabel label, double size) where TLabel : Label
        {
            label.FontSize = size;
            return label;
        }
    }

    public static class VisualElementExtensions
    {
        /// <summary>Sets the requested height.</summary>
        public static TVisualElement Height<TVisualElement>(this TVisualElement element, double height) where TVisualElement : VisualElement
        {
            element.HeightRequest = height;
            return element;
        }
    }

    public static class ViewExtensions
    {
        public static TView CenterVertical<TView>(this TView view) where TView : View
        {
            view.VerticalOptions = LayoutOptions.Center;
            return view;
        }
    }

    public static class GridExtensions
    {
        /// <summary>Places the element in the grid column.</summary>
        public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject
        {
            Grid.SetColumn(bindable, column);
            return bindable;
        }
    }

    public static class GridRowsColumns
    {
        public static class Columns
        {
            public static ColumnDefinitionCollection Define(params GridLength[] widths) =>
                new(widths.Select(width => new ColumnDefinition(width)).ToArray());
        }

        public static class Rows
        {
            public static RowDefinitionCollection Define(params GridLength[] heights) =>
                new(heights.Select(height => new RowDefinition(height)).ToArray());
        }
    }
}

namespace CommunityToolkit.Maui.Markup.LeftToRight
{
    /// <summary>The toolkit's left-to-right layout namespace; the app imports it but calls none of its members.</summary>
    internal static class LeftToRightNamespace
    {
    }
}
