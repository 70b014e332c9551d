using System;

using VelneNo.Syntax;
using VelneNo.Syntax.Ast;
using VelneNo.Syntax.Parsers;

namespace VelneNo.Syntax.Parsers
{
	/// <summary>
	/// Syntax-tree node kinds for the general SQL parser, numbered implicitly after Unit. Create =
	/// 2 matches that implicit order, so inserting a member ahead of it breaks the sequence.
	/// Because of the MS SQL extra kinds, values from Select onward differ from MsSqlNodeType.
	/// </summary>
	internal enum SqlNodeType
	{
		/// <summary>
		/// None = 0, so a default-initialised node kind reads as None.
		/// </summary>
		None = 0,
		Unit,
		Create = 2,
		Alter,
		Drop,
		Select,
		Insert,
		Update,
		Delete,
		Set,
		Show,
		Describe,
		Grant,
		Revoke,
		Commit,
		Compact,
		Roolback,
		Shutdown,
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
		FromStatement,
		HavingStatement,
		OrderbyStatement,
		GroupbyStatement,
		DefaultStatement,
		DeleteStatement,
		UpdateStatement,
		ReferenceStatement,
		SetStatement,
		IdentifierList,
		ColumnList,
		PrivilegesList,
		UserList,
		ArgumentList,
		Expression,
		AdditiveExpression,
		OrExpression,
		AndExpression,
		MultiplicativeExpression,
		LikeExpression,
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
		PasswordAttribute,
		AutoCommitAttribute,
		IsolationLevelAttribute,
		TypeAttribute,
		PrimaryKeyAttribute,
		DatabaseObjectAttribute,
		TriggerAttribute,
	}
}
