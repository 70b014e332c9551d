/*
 * Kinds of token the tokenizer produces: operator, variable, function or constant.
 */
namespace Valtatia.FormulaEval;

internal enum RpnTokenType
{
  TokenOperator,
  TokenVariable,
  TokenFunction,
  TokenConstant,
}
