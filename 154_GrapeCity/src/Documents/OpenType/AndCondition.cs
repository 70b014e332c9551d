/*
 * Condition nodes that combine child conditions with "and", "or", "not" and parentheses, around a
 * leaf test on one declaration. Each node reports IsEmpty and writes itself as text through an
 * ITextFormatter. And and Or take their children from the items of the inherited a that implement
 * ICanBeEmpty. Group and Not hold a single operand. When no operand is set, they use a fresh
 * TrueCondition in its place. Setting an operand hands the old one to the inherited f and the new
 * one to b.
 */
using System.IO;
using System.Linq;
 
namespace GrapeCity.Documents.OpenType {
 internal sealed class AndCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  public bool IsEmpty() {
   var items = a.OfType<ICanBeEmpty>();
   // All is vacuously true, so an AndCondition with no ICanBeEmpty items counts as empty.
   return items.All(item => item.IsEmpty());
  }
 
  public override void Write(TextWriter writer, ITextFormatter formatter) {
   var items = a.OfType<ICanBeEmpty>();
   // The flag writes the separator only between items, so three items give "A and B and C" with no
   // leading or trailing "and".
   bool first = true;
   foreach (var item in items) {
    if (first)
     first = false;
    else  
     writer.Write(" and ");
    item.Write(writer, formatter);
   }
  }
 }

 internal sealed class DeclarationCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  private readonly FormulaOperand _operand;
  private readonly PropertyDefinition _true;

  public DeclarationCondition(FormulaOperand operand, PropertyDefinition definition) {
   _operand = operand;
   _true = definition;
  }
 
  public bool IsEmpty() {
   // TryBind is only reached for operands that are not a TextOperand, so a TextOperand is never
   // empty.
   return !(_operand is TextOperand) && _operand.TryBind(_true);
  }
 
  public override void Write(TextWriter writer, ITextFormatter formatter) {
   writer.Write("(" + formatter.Wrap(_operand.Key,
    _true.c, _operand.IsHidden) + ")");
  }
 }

 internal sealed class TrueCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  public bool IsEmpty() => true;
  public override void Write(TextWriter writer, ITextFormatter formatter) { }
 }

 internal sealed class GroupCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  private ICanBeEmpty _operand;

  public ICanBeEmpty Operand {
   // A null operand reads as a new TrueCondition, so IsEmpty returns true and Write emits just
   // "()".
   get { return _operand ?? new TrueCondition(); }
   set {
    // The old operand goes to f before it is replaced, and the new one goes to b only when it is
    // not null.
    if (_operand != null)
     f(_operand);
    _operand = value;
    if (value != null)
     b(_operand);
   }
  }
 
  public bool IsEmpty() { return Operand.IsEmpty(); }
  public override void Write(TextWriter writer, ITextFormatter formatter) {
   writer.Write("(");
   Operand.Write(writer, formatter);
   writer.Write(")");
  }
 }

 internal sealed class NotCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  private ICanBeEmpty _operand;

  public ICanBeEmpty Operand {
   get {
    return _operand ?? new TrueCondition();
   }
   set {
    if (_operand != null)
     f(_operand);
    _operand = value;
    if (value != null)
     b(_operand);
   }
  }
 
  public bool IsEmpty() {
   // With no operand set, this negates TrueCondition and returns false.
   return !Operand.IsEmpty();
  }
 
  public override void Write(TextWriter writer, ITextFormatter formatter) {
   // No parentheses are added around the operand here; GroupCondition is the node that writes
   // them.
   writer.Write("not ");
   Operand.Write(writer, formatter);
  }
 }

 internal sealed class OrCondition : ItemContainer, ICanBeEmpty, IRenderable, IWritable {
  public bool IsEmpty() {
   var items = a.OfType<ICanBeEmpty>();
   // Any returns false when there are no items, the opposite of AndCondition's result on the same
   // empty input.
   return items.Any(item => item.IsEmpty());
  }

  public override void Write(TextWriter writer, ITextFormatter formatter) {
   var items = a.OfType<ICanBeEmpty>();
   // As in AndCondition, the flag puts " or " only between items.
   bool first = true;
   foreach (var item in items) {
    if (first)
     first = false;
    else 
     writer.Write(" or ");
    item.Write(writer, formatter);
   }
  }
 }
}
