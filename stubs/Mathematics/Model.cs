// Stand-in for the maker's maths library (not available): InformacaoShapePonto of Solribex.Mathematics.Model.
namespace Solribex.Mathematics.Model;

/// <summary>Information on one shape point. src only keeps an (always emptied) collection of these, so it carries no data here.</summary>
public class InformacaoShapePonto
{
}
