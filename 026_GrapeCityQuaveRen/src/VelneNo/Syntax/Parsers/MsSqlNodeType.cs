using System;

using VelneNo.Syntax;
using VelneNo.Syntax.Ast;
using VelneNo.Syntax.Parsers;

namespace VelneNo.Syntax.Parsers
{
	/// <summary>
	/// Syntax-tree node kinds for the MS SQL parser. From Unit onward, members with no value take
	/// one more than the member before them. Create = 2 matches that implicit numbering, so
	/// inserting a member before Create would clash with it. Inserting a member anywhere else
	/// renumbers everything after it.
	/// </summary>
	internal enum MsSqlNodeType
	{
		/// <summary>
		/// None = 0 here, unlike the lexer enum, so a default node kind reads as None.
		/// </summary>
		None = 0,
		Unit,
		Create = 2,
		Alter,
		Drop,
		SelectQuery,
		SelectSubQuery,
		QuerySpecification,
		ExecuteProc,
		Insert,
		Update,
		Delete,
		Set,
		Show,
		Top,
		Describe,
		Grant,
		Revoke,
		Commit,
		Compact,
		Roolback,
		Shutdown,
		/// <summary>
		/// QueryHint, TableHint and TableHintIndex have no counterpart in SqlNodeType, so the
		/// numbering of the two node enums drifts apart from here. Do not map between them by
		/// value.
		/// </summary>
		QueryHint,
		TableHint,
		TableHintIndex,
		SelectItem,
		SearchCondition,
		CreateTable,
		CreateView,
		CreateSchema,
		CreateUser,
		CreateSequence,
		AlterUser,
		AlterTable,
		DropView,
		DropSchema,
		DropUser,
		DropSequence,
		DropTable,
		AddStatement,
		DropStatement,
		AlterStatement,
		PrimaryKeyStatement,
		ForeignKeyStatement,
		CheckStatement,
		UniqueStatement,
		WhereStatement,
		LimitStatement,
		ComputeStatement,
		ForStatement,
		FromStatement,
		HavingStatement,
		OptionStatement,
		OrderbyStatement,
		GroupbyStatement,
		IntoStatement,
		QueryHintStatement,
		DefaultStatement,
		DeleteStatement,
		UpdateStatement,
		ReferenceStatement,
		SetStatement,
		PredicateStatement,
		TableSourceStatement,
		IdentifierList,
		ColumnList,
		SelectList,
		PrivilegesList,
		UserList,
		SearchConditionList,
		ArgumentList,
		Expression,
		ExpressionList,
		AdditiveExpression,
		OrExpression,
		AndExpression,
		MultiplicativeExpression,
		LikeExpression,
		InExpression,
		RelationalExpression,
		EqualityExpression,
		PrimaryExpression,
		PrefixedUnaryExpression,
		UnaryExpression,
		InvocationExpression,
		MemberAccessExpression,
		ParenthesizedExpression,
		TableName,
		TableAlias,
		SchemaName,
		VariableName,
		ColumnName,
		ColumnAlias,
		ContraintName,
		Attribute,
		AccountAttribute,
		AliasAttribute,
		PasswordAttribute,
		AutoCommitAttribute,
		IsolationLevelAttribute,
		TypeAttribute,
		PrimaryKeyAttribute,
		DatabaseObjectAttribute,
		TriggerAttribute,
		OldOuterJoinAttribute,
	}
}
