using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Security;

namespace Welririx.CDR
{
	public enum CDRProductFamily
	{
		CodeEnforcement = 1
	}

	/// <summary>Groups of the filter code table; the value is stored in FilterCode.GroupType.</summary>
	public enum CDRFilterCodeGroupType
	{
		HearingResult = 1
	}

	public static class CDRUtils
	{
		/// <summary>True when the filter code table allows the code for that group and hearing type.</summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, int hearingTypeKey, string code, User user)
		{
			SqlBuilder sql = new SqlBuilder(user.UserInfo.UsersDefaultProvider);
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.GroupType", ComparisonOperator.EQUAL, (int)group));
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.HearingType", ComparisonOperator.EQUAL, hearingTypeKey));
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.Code", ComparisonOperator.EQUAL, code.Trim()));
			sql.AddSelectColumn("CDR", "FilterCode.FilterCodeKey");
			sql.SetAllWhereOperatives(where);
			DataSetPager pager;
			Result r = sql.ExecuteSql(out pager);
			return r.IsSuccess && !r.IsNoDataFound;
		}
	}
}

namespace Welririx.CDR.Common
{
	/// <summary>Form helpers of the product; the hearings module names the class without using it.</summary>
	public static class FormUtil
	{
	}
}
