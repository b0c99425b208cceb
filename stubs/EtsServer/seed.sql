-- 替身 ETS 应用服务器的初始数据 (seed of the stand-in ETS application server).
-- 帐号与明文密码: system / system (系统管理员), zhangsan / 123456 (张三)。

INSERT INTO HR_Organization(OrgId, ParentId, OrgName, FullName, OrganizationType, CreateTime) VALUES
 ('G01', '',    '青岚集团',         '青岚集团',                         'CompanyGroup', '2020-01-01 00:00:00'),
 ('C01', 'G01', '青岚软件有限公司', '青岚集团/青岚软件有限公司',        'Company',      '2020-01-01 00:00:00'),
 ('D01', 'C01', '研发部',           '青岚集团/青岚软件有限公司/研发部', 'Department',   '2020-01-01 00:00:00'),
 ('D02', 'C01', '财务部',           '青岚集团/青岚软件有限公司/财务部', 'Department',   '2020-01-01 00:00:00');

INSERT INTO Sys_Account(UserId, UserName, Password, BasePassword, EmployeeId, EmployeeName, CorpId, JobId, AreaId) VALUES
 ('system',   '系统管理员', '54b53072540eeeb8f8e9343e71f28176', 'c3lzdGVt', 'E000', '系统管理员', 'C01', 'J01', 'A01'),
 ('zhangsan', '张三',       'e10adc3949ba59abbe56e057f20f883e', 'MTIzNDU2', 'E001', '张三',       'C01', 'J03', 'A01');

INSERT INTO Sys_Job(JobId, UserId, OrgId, DisplayName, SortNo) VALUES
 ('J01', 'system',   'D01', '系统管理员', 1), ('J02', 'system',   'D02', '财务主管', 2),
 ('J03', 'zhangsan', 'D01', '开发工程师', 1), ('J04', 'zhangsan', 'D02', '财务专员', 2);

INSERT INTO Sys_Area(JobId, AreaId, AreaText, SortNo) VALUES
 ('J01', 'A01', '青岛项目', 1), ('J01', 'A02', '济南项目', 2),
 ('J02', 'A03', '烟台项目', 1), ('J02', 'A04', '潍坊项目', 2),
 ('J03', 'A01', '青岛项目', 1), ('J03', 'A02', '济南项目', 2),
 ('J04', 'A03', '烟台项目', 1), ('J04', 'A04', '潍坊项目', 2);

INSERT INTO Sys_Setting(FuncName, ParentName, ShowText, DllName, ClassName, IsMenu, MenuGroup, HotKey, ImageKey, IsPopup, HelpUrl, Parameter, SortNo) VALUES
 ('Home',        '',         '首页',     '',            '',                         0, '',      'None', 'Main.Home.gif',     0, '', '', 1),
 ('Task',        '',         '我的任务', 'Plugins.dll', 'MiveRel.Plugins.DemoPage', 0, '',      'None', 'Func.DataForm.gif', 0, '', '', 2),
 ('Mail',        '',         '我的邮件', 'Plugins.dll', 'MiveRel.Plugins.DemoPage', 0, '',      'None', 'Func.DataForm.gif', 0, '', '', 3),
 ('Base',        '',         '基础资料', '',            '',                         1, '',      'B',    'HR.Item.gif',       0, '', '', 10),
 ('Organization','Base',     '组织机构', 'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, 'Org',   'None', 'HR.Item.gif',       0, 'Help,Organization', '', 11),
 ('Employee',    'Base',     '员工档案', 'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, 'Org',   'None', 'Func.DataForm.gif', 0, '', '', 12),
 ('Calculator',  'Base',     '计算器',   '',            'MiveRel.Sys.OpenPrograms', 1, 'Tool',  'None', 'Func.DataForm.gif', 0, '', '', 13),
 ('Business',    '',         '业务处理', '',            '',                         1, '',      'None', 'Func.DataForm.gif', 0, '', '', 20),
 ('Project',     'Business', '项目登记', 'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, 'Proj',  'None', 'Func.DataForm.gif', 0, '', '', 21),
 ('Approve',     'Business', '审批单',   'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, 'Proj',  'None', 'Func.DataForm.gif', 1, '', '640,480', 22),
 ('Report',      'Business', '报表',     '',            '',                         1, 'Query', 'None', 'Func.DataForm.gif', 0, '', '', 23),
 ('ReportMonth', 'Report',   '月报',     'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, '',      'None', 'Func.DataForm.gif', 0, '', '', 24),
 ('ReportYear',  'Report',   '年报',     'Plugins.dll', 'MiveRel.Plugins.DemoPage', 1, '',      'None', 'Func.DataForm.gif', 0, '', '', 25);

-- 权限: 财务专员 (J04) 没有 员工档案 与 审批单
INSERT INTO Sys_Right(JobId, FuncName) SELECT j.JobId, s.FuncName FROM Sys_Job j, Sys_Setting s
 WHERE NOT (j.JobId = 'J04' AND s.FuncName IN ('Employee', 'Approve'));

INSERT INTO Sys_Habit(UserId, Key, Value) VALUES
 ('system', 'ShowMainMenu', '1'), ('system', 'AutoSaveJob', '1'), ('system', 'AutoSaveLang', '0'),
 ('system', 'LeftSideSize', '200'), ('system', 'AutoLockTime', '30'), ('system', 'DetailStyle', 'Page'),
 ('zhangsan', 'ShowMainMenu', '1'), ('zhangsan', 'AutoSaveJob', '0');

INSERT INTO Sys_HomeLink(ImageKey, AddressName, AddressUrl, SortNo) VALUES
 ('Main.Home.gif',     '公司主页', 'http://www.vendor.example',      1),
 ('Base.message_ico.png', '在线服务', 'http://service.vendor.example',  2),
 ('Func.DataForm.gif', '帮助中心', 'http://www.vendor.example/help', 3),
 ('Func.DataForm.gif', '项目登记', 'Project',                        4);

INSERT INTO Sys_Option(Name, Value) VALUES ('DelayTime', '5'), ('SSOAddress', ''), ('AdminPassword', 'admin-password-placeholder');
INSERT INTO Sys_Token(Token, UserId) VALUES ('token-zhangsan', 'zhangsan');

-- 发布的客户端文件: 只有 Readme.txt, 登录时的更新检查找不到更新的文件
INSERT INTO Sys_ClientFile(FileName, Version, Content) VALUES
 ('Readme.txt', '1.0.0.1', CAST('ETS 客户端更新说明' AS BLOB));

INSERT INTO GlobalParameter(KeyStr, KeyValue, Param1, Param2) VALUES
 ('ComplexPassword', 'False', '密码至少8位,且须同时包含字母和数字', '^(?=.*[A-Za-z])(?=.*\d).{8,}$'),
 ('ForceChangePwd',  'False', '123456', '');

INSERT INTO Sys_Awake(UserId, Subject, AwakeTime) VALUES
 ('system', '项目周报', datetime('now', 'localtime', '+1 hour')),
 ('system', '月度结账', datetime('now', 'localtime', '+1 day'));

INSERT INTO Message(UserId, MasterType, SubMsgType, Subject, Content, Sender) VALUES
 ('system', 'SystemNotice', 'DisplayMsg', '欢迎', '欢迎使用 ETS 系统', 'system');

INSERT INTO MessageCenter(ID, BizMainKey, MasterType, EmployeeId, AreaId, ChildType, ProjectName, Content, RepYears, Subject, MsgTime, EmployeeName, EndTime, Abstract) VALUES
 ('M001', 'B001', '非实施类任务', 'E000', 'A01', 'Purchase', '青岛项目', '已提交', '2024', '采购申请', datetime('now', 'localtime'),           '张三', datetime('now', 'localtime'),           '办公用品'),
 ('M002', 'B002', '非实施类任务', 'E000', 'A02', 'Payment',  '济南项目', '审批中', '2024', '付款申请', datetime('now', 'localtime', '-3 days'), '张三', datetime('now', 'localtime', '-2 days'), '设备款'),
 ('M003', 'B003', '非实施类任务', 'E001', 'A01', 'Payment',  '青岛项目', '已完成', '2024', '付款申请', datetime('now', 'localtime'),           '系统管理员', datetime('now', 'localtime'),     '差旅费'),
 ('M004', 'B004', '非实施类任务', 'E001', 'A02', 'Purchase', '济南项目', '审批中', '2024', '采购申请', datetime('now', 'localtime', '-5 days'), '系统管理员', datetime('now', 'localtime', '-1 days'), '电脑');
